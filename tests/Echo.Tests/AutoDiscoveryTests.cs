using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Echo.AutoDiscoverHost;
using Echo.AutoDiscoverHostRequestor;
using Echo.AutoDiscoverUtilities;
using Echo.ConfigurationRabbitMQ;
using Echo.Messages;
using Echo.Messages.AutoDiscover.Requests;
using Echo.Messages.Config.Responses;
using Echo.Messages.Responses;
using Echo.Utilities;
using Newtonsoft.Json;
using Xunit;
using AutoDiscoverHelper = Echo.AutoDiscoverHostServerHelper.Helper;
using ConfigurationHelper = Echo.ConfigurationServerHelper.Helper;

namespace Echo.Tests
{
    public class AutoDiscoveryTests
    {
        private const string Tx1 = "{\"device_id\":\"020000000C01\",\"identity\":{\"engine\":\"BLUERIVER_NT\",\"is_receiver\":false,\"is_transmitter\":true}," +
            "\"configuration\":{\"device_name\":\"tx1\"},\"status\":{\"active\":true},\"streams\":[],\"subscriptions\":[],\"nodes\":[]}";

        /// <summary>
        /// The host as its helper builds it, with the configuration server's answers given by a
        /// listener of the test (the devices it knows: one transmitter), and the host's requestor.
        /// </summary>
        private sealed class AutoDiscovery : IDisposable
        {
            public readonly Host Host;
            public readonly HostRequestor Requestor;
            private readonly RabbitMQConfigurationListener configuration;

            public AutoDiscovery()
            {
                ServerOptions options = new ServerOptions("127.0.0.1", Broker.Password, "token");
                var devices = new List<DeviceObject> { JsonConvert.DeserializeObject<DeviceObject>(Tx1) };
                configuration = ConfigurationHelper.ResolveConfigurationListenerNullLogger(options);
                configuration.OnGetAllDevicesNoLicenseRequestEvent += (s, e) => configuration.SendResponse(new GetAllDevicesNoLicenseResponse(true, null, devices), e.ReplyTo, e.CorrelationID);
                configuration.OnGetDevicesByIDRequestEvent += (s, e) => configuration.SendResponse(
                    new GetDevicesByIDResponse(true, null, devices.Where(d => e.ID.Contains(d.DeviceID)).ToList()), e.ReplyTo, e.CorrelationID);

                Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
                File.WriteAllText(WelrolorPath.IPInformationFilePath, "{\"startIP\":\"\",\"endIP\":\"\",\"subnet\":\"\",\"gateway\":\"\"}", Encoding.UTF8);
                Host = AutoDiscoverHelper.ResolveHost(options);
                Requestor = AutoDiscoverHelper.ResolveHostRequestor(options);
            }

            public void Dispose()
            {
                Requestor.Dispose();
                Host.Dispose();
                configuration.Dispose();
            }
        }

        [Fact]
        public void IPRangeHandsOutFreeAddressesUpToTheLast()
        {
            // The host pings every address it hands out; the range lies in the extenders' test
            // network, where nothing answers them.
            using (new UsbExtenders())
            using (var auto = new AutoDiscovery())
            {
                Assert.True(Broker.Wait(auto.Requestor.SetIPInformation(new AutoDiscoverSetIPInformationRequest("10.61.0.10", "10.61.0.12", "255.255.255.0", "10.61.0.1"))).IsSuccess);
                IPRepository repository = auto.Host.HostConfiguration.IPRepository;
                Assert.Equal("10.61.0.12", new IPRepository(null).IPInformation.EndIP);
                Assert.Equal("10.61.0.10", Broker.Wait(auto.Requestor.GetMACIPs(new AutoDiscoverGetMACIPsRequest())).ResponseResult.StartIP);

                repository.RegisterIP("020000000C09", "10.61.0.10");
                Assert.Equal("10.61.0.12", Broker.Wait(repository.GetNextIP("020000000C01", false)));
                Assert.IsType<IPRepository.UnavailableIPException>(Assert.Throws<AggregateException>(() => repository.GetNextIP("020000000C02", false).Wait()).InnerException);
            }
        }

        [Fact]
        public void StateChangesReachTheRequestor()
        {
            using (var auto = new AutoDiscovery())
            {
                var changes = new List<string>();
                auto.Requestor.StateChangeEvent += (s, e) => { lock (changes) changes.Add(e.StateInfo.DeviceID); };

                var status = Broker.Wait(auto.Requestor.GetStatus(new AutoDiscoverGetStatusRequest()));
                Assert.Equal(new[] { "020000000C01" }, status.DeviceStates.Keys);

                Assert.True(Broker.Wait(auto.Requestor.UpdateDeviceState(new AutoDiscoverUpdateDeviceStateRequest(new List<string> { "020000000C01" }, AutoDiscoverUpdateDeviceStateRequest.AllowedStateEnum.AssignIP))).IsSuccess);
                Broker.WaitFor(() => { lock (changes) return changes.Contains("020000000C01"); });
            }
        }

        [Fact]
        public void BlinkAndRebootReachTheDevice()
        {
            using (var video = new VideoControl())
            using (var auto = new AutoDiscovery())
            {
                video.Device("tx1");

                Assert.True(Broker.Wait(auto.Requestor.BlinkDevice(new AutoDiscoverBlinkDeviceRequest("tx1", true))).IsSuccess);
                Assert.Equal(1, (int)video.Server.GetDevice("tx1")["nodes"].Single(n => (string)n["type"] == "LED")["configuration"]["function"]["value"]);

                var reboot = Broker.Wait(auto.Requestor.RebootDevice(new AutoDiscoverRebootDeviceRequest(new List<string> { "tx1" })));
                Assert.Empty(Assert.Contains("tx1", reboot.RebootSuccesses));
            }
        }

        [Fact]
        public void UnknownDevicesAnswerWithAnError()
        {
            using (var auto = new AutoDiscovery())
            {
                var response = Broker.Wait(auto.Requestor.SetIndividualIP(new AutoDiscoverSetIndividualIPRequest("02-00-00-00-0C-77", "10.61.0.20", "10.61.0.21", "255.255.255.0", "10.61.0.1")));

                Assert.Equal(Response.Statuses.ERROR, response.Status);
                Assert.Contains("was not found", response.Error.Message);
            }
        }

        [Fact]
        public void DiscoverMessagesRoundTrip()
        {
            var message = new HostDiscoverMessage(HostDiscoverMessage.DiscoverMessageTypeEnum.Reply, "controller-1", "10.61.0.5", "02-00-00-00-0C-01", "02-00-00-00-0C-02", "02-00-00-00-0C-03");

            HostDiscoverMessage back = HostDiscoverMessage.FromBytes(HostDiscoverMessage.ToBytes(message));

            Assert.Equal(JsonConvert.SerializeObject(message), JsonConvert.SerializeObject(back));
            Assert.Equal(HostDiscoverMessage.DiscoverMessageTypeEnum.Discover, HostDiscoverMessage.FromBytes(HostDiscoverMessage.ToBytes(new HostDiscoverMessage("02-00-00-00-0C-03"))).DiscoverMessageType);
        }
    }
}
