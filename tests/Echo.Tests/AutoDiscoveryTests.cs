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
using Echo.Messages.Enums;
using Echo.Messages.AutoDiscover.Requests;
using Echo.Messages.Config.EventArgs.Requests;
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

        // tx1 with the LEX stand-in as its local USB chip.
        private static readonly string IcronTx1 = Tx1.Replace("020000000C01", "tx1").Replace("\"nodes\":[]",
            "\"nodes\":[{\"type\":\"USB_ICRON_CHIP_LOCAL\",\"index\":0,\"status\":{\"chip_present\":true,\"mac_address\":\"" + UsbExtenders.LexMac + "\"}}]");

        /// <summary>
        /// The host as its helper builds it, with the configuration server's answers given by a
        /// listener of the test (the devices it knows: one transmitter), and the host's requestor.
        /// </summary>
        private sealed class AutoDiscovery : IDisposable
        {
            public readonly Host Host;
            public readonly HostRequestor Requestor;
            public readonly RabbitMQConfigurationListener Configuration;

            public AutoDiscovery(params string[] deviceJson)
            {
                ServerOptions options = new ServerOptions("127.0.0.1", Broker.Password, "token");
                var devices = (deviceJson.Length == 0 ? new[] { Tx1 } : deviceJson).Select(JsonConvert.DeserializeObject<DeviceObject>).ToList();
                Configuration = ConfigurationHelper.ResolveConfigurationListenerNullLogger(options);
                Configuration.OnGetAllDevicesNoLicenseRequestEvent += (s, e) => Configuration.SendResponse(new GetAllDevicesNoLicenseResponse(true, null, devices), e.ReplyTo, e.CorrelationID);
                Configuration.OnGetDevicesByIDRequestEvent += (s, e) => Configuration.SendResponse(
                    new GetDevicesByIDResponse(true, null, devices.Where(d => e.ID.Contains(d.DeviceID)).ToList()), e.ReplyTo, e.CorrelationID);

                Directory.CreateDirectory(WelrolorPath.ConfigDirectory);
                File.WriteAllText(WelrolorPath.IPInformationFilePath, "{\"startIP\":\"\",\"endIP\":\"\",\"subnet\":\"\",\"gateway\":\"\"}", Encoding.UTF8);
                File.Delete(WelrolorPath.HostDeviceStateFilePath);
                Host = AutoDiscoverHelper.ResolveHost(options);
                Requestor = AutoDiscoverHelper.ResolveHostRequestor(options);
            }

            public void Dispose()
            {
                Requestor.Dispose();
                Host.Dispose();
                Configuration.Dispose();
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
            // A log entry after the requestor is disposed no longer reaches it.
            WindowsManagement.EnableSecondaryNetworkAdapter(new Echo.Tracing.NullLogger(), false);
        }

        [Fact]
        public void DeviceInfoComesFromTheIcronServer()
        {
            using (new UsbExtenders())
            using (var auto = new AutoDiscovery(IcronTx1))
            {
                var updates = new List<UpdateIcronRequestArgs>();
                auto.Configuration.OnUpdateIcronRequestEvent += (s, e) => { lock (updates) updates.Add(e); auto.Configuration.SendResponse(new UpdateIcronResponse(true, null), e.ReplyTo, e.CorrelationID); };

                Assert.True(Broker.Wait(auto.Requestor.GetDeviceInfo(new AutoDiscoverGetDeviceInfoRequest(new List<string> { "tx1" }))).IsSuccess);
                Broker.WaitFor(() => { lock (updates) return updates.Count > 0; });

                Assert.Equal("tx1", updates[0].DeviceID);
                Assert.Equal(new[] { UsbExtenders.LexIP, "255.255.255.0", "0.0.0.0" }, new[] { updates[0].Icron.IPAddress, updates[0].Icron.Subnet, updates[0].Icron.Gateway });
                Assert.Equal(UsbExtenders.LexIP, Broker.Wait(auto.Requestor.GetStatus(new AutoDiscoverGetStatusRequest())).DeviceStates["tx1"].Icron.IPAddress);
            }
        }

        [Fact]
        public void AddressesAreAssignedSetAndGivenBackToDhcp()
        {
            // The host finds a device by its MAC, which is its ID: tx1 under the ID its MAC gives,
            // with the REX stand-in as its USB chip.
            const string Id = "020000000001", Mac = "02-00-00-00-00-01";
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText(Path.Combine(folder, "devices-mac.json"), File.ReadAllText(Path.Combine(folder, "devices.json")).Replace("\"tx1\"", "\"" + Id + "\"").Replace("02:00:00:00:00:01", Id)
                .Replace("{\"type\": \"LED\"", "{\"type\": \"USB_ICRON_CHIP_LOCAL\", \"index\": 0, \"status\": {\"chip_present\": true, \"mac_address\": \"" + UsbExtenders.RexMac + "\"}}, {\"type\": \"LED\""));
            using (var usb = new UsbExtenders())
            using (var video = new VideoControl("devices-mac.json"))
            using (var auto = new AutoDiscovery(video.Server.GetDevice(Id).ToString()))
            {
                var updates = new List<UpdateIcronRequestArgs>();
                auto.Configuration.OnUpdateIcronRequestEvent += (s, e) => { lock (updates) updates.Add(e); auto.Configuration.SendResponse(new UpdateIcronResponse(true, null), e.ReplyTo, e.CorrelationID); };
                video.Device(Id);
                Func<string, string> ip = key => (string)video.Server.GetDevice(Id)["nodes"].Single(n => (string)n["type"] == "NETWORK_INTERFACE")["configuration"]["ip"][key];
                Action<string, string> settles = (key, value) =>
                {
                    // Set, then the device answers at its new address, reboots and is ready again.
                    Broker.WaitFor(() => ip(key) == value, 30);
                    if (key == "address") usb.AddAddress(value);
                    Broker.WaitFor(() => Broker.Wait(auto.Requestor.GetStatus(new AutoDiscoverGetStatusRequest())).DeviceStates[Id].DeviceState == AutoDiscoverHostState.Ready, 30);
                };
                Assert.True(Broker.Wait(auto.Requestor.SetIPInformation(new AutoDiscoverSetIPInformationRequest("10.61.0.10", "10.61.0.20", "255.255.255.0", UsbExtenders.HostIP))).IsSuccess);

                Assert.True(Broker.Wait(auto.Requestor.SetIP(new AutoDiscoverSetIPRequest(new List<string> { Mac }))).IsSuccess);
                // The extender is set first, static at the next address, and answers there (to the
                // vendor tool the host checks it with).
                NetworkNamespace.Exec("chmod", "+x xusbnetcfg.exe");
                Broker.WaitFor(() => usb.Rex.IP == "10.61.0.11", 30);
                usb.AddAddress("10.61.0.11");
                settles("address", "10.61.0.10");
                Assert.Equal(new[] { "MANUAL", "255.255.255.0", UsbExtenders.HostIP }, new[] { ip("mode"), ip("mask"), ip("gateway") });
                Assert.Equal(new object[] { true, "255.255.255.0", UsbExtenders.HostIP }, new object[] { usb.Rex.IsStatic, usb.Rex.Mask, usb.Rex.Gateway });
                lock (updates) Assert.Equal(new object[] { Id, NetworkMode.MANUAL, "10.61.0.11" }, new object[] { updates[0].DeviceID, updates[0].Icron.Mode, updates[0].Icron.IPAddress });

                Assert.True(Broker.Wait(auto.Requestor.SetIndividualIP(new AutoDiscoverSetIndividualIPRequest(Mac, "10.61.0.12", null, "255.255.255.0", UsbExtenders.HostIP))).IsSuccess);
                settles("address", "10.61.0.12");

                Assert.True(Broker.Wait(auto.Requestor.UseDHCP(new AutoDiscoverUseDHCPRequest(new List<string> { Mac }))).IsSuccess);
                settles("mode", "DHCP");
                Assert.DoesNotContain(Mac, auto.Host.HostConfiguration.IPRepository.AssignedIPs.Keys);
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
