using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Echo.Messages.Interprocess;
using Echo.Messages.Enums;
using Echo.Utilities.Discover;
using Xunit;

namespace Echo.Tests
{
    public class DiscoverTests
    {
        private const int Port = 47011;

        [Fact]
        public void PerformDiscoverFindsTheResponder()
        {
            var found = new List<DiscoverResponse>();
            EventHandler<Discover.DiscoverResponseArgs> onResponse = (s, e) => { lock (found) found.Add(e.DiscoverResponse); };
            Discover.DiscoverResponseEvent += onResponse;
            try
            {
                // Both ends broadcast to 255.255.255.255, so they run in a network namespace of
                // their own that has only a loopback interface.
                using (var network = new NetworkNamespace("echo-discover"))
                {
                    network.Ip("route add default dev lo");
                    network.Run(() =>
                    {
                        using (var responder = new Discover(Port))
                        {
                            responder.DiscoverMessageEvent += (s, e) => responder.SendResponse(
                                new ControllerInfo("127.0.0.1", "02FC00000001", "controller-1", "1.2.3", ControllerType.ACTIVE,
                                    new List<ServerStatusInfo> { new ServerStatusInfo("configuration", ServerStatus.STARTED) }, false), Port);
                            Discover.PerformDiscover(Port, 1500);
                        }
                    });
                }
            }
            finally
            {
                Discover.DiscoverResponseEvent -= onResponse;
            }

            DiscoverResponse response = Assert.Single(found);
            Assert.Equal("controller-1", response.ControllerInfo.ComputerName);
            Assert.Equal("02FC00000001", response.ControllerInfo.MACAddress);
            Assert.Equal(ServerStatus.STARTED, Assert.Single(response.ControllerInfo.ServerStatusList).Status);

            // A datagram naming any other type is refused before an object of it is made.
            byte[] other = CustomMessage.CustomMessageToByteArray(new OtherMessage());
            Assert.Throws<SerializationException>(() => CustomMessage.ByteArrayToCustomMessage<CustomMessage>(other));
        }

        [Serializable]
        private class OtherMessage : CustomMessage
        {
            public OtherMessage() : base(CustomMessage.VENDOR_CLASS_IDENTIFIER, "Welrolor") { }
        }
    }
}
