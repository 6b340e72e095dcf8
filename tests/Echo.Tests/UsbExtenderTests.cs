using System.Diagnostics;
using System.Linq;
using Echo.Icron;
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Xunit;

namespace Echo.Tests
{
    public class UsbExtenderTests
    {
        [Fact]
        public void DiscoveryListsBothExtenders()
        {
            using (var usb = new UsbExtenders())
            {
                GetAllDevicesInformationResponse all = null;
                Broker.WaitFor(() =>
                {
                    all = Broker.Wait(usb.Requestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest() { GetFromXUSBNet = true }));
                    return all.Devices.Count == 2;
                });

                Assert.Equal(new[] { UsbExtenders.LexIP, UsbExtenders.RexIP }, all.Devices.OrderBy(d => d.IP).Select(d => d.IP));
                Assert.Equal(new[] { UsbExtenders.LexMac, UsbExtenders.RexMac }, all.Devices.OrderBy(d => d.IP).Select(d => d.MacAddress));
            }
        }

        [Fact]
        public void StaticAddressAndDhcpShowInTheConfiguration()
        {
            using (var usb = new UsbExtenders())
            {
                AcknowledgeResponse set = Broker.Wait(usb.Requestor.UseStaticIP(new UseStaticIPRequest(0, UsbExtenders.RexMac, UsbExtenders.RexIP, "255.255.255.0", "10.61.0.254", UsbExtenders.RexIP)));
                Assert.True(AcknowledgeResponse.IsAcknowledged(set));

                ConfigurationInformationResponse config = Broker.Wait(usb.Requestor.GetConfigurationInformation(new ConfigurationInformationRequest(0, UsbExtenders.RexIP)));
                Assert.Equal(NetworkAcquisitionMode.STATIC, config.Mode);
                Assert.Equal("10.61.0.254", config.Gateway);

                Assert.True(AcknowledgeResponse.IsAcknowledged(Broker.Wait(usb.Requestor.UseDhcp(new UseDhcpRequest(0, UsbExtenders.RexMac, UsbExtenders.RexIP)))));
                Assert.Equal(NetworkAcquisitionMode.DHCP, Broker.Wait(usb.Requestor.GetConfigurationInformation(new ConfigurationInformationRequest(0, UsbExtenders.RexIP))).Mode);
            }
        }

        [Fact]
        public void PairingIsListedAndRemoved()
        {
            using (var usb = new UsbExtenders())
            {
                Assert.True(AcknowledgeResponse.IsAcknowledged(Broker.Wait(usb.Requestor.PairToDevice(new PairToDeviceRequest(0, UsbExtenders.RexMac, UsbExtenders.LexIP)))));
                Assert.Equal(new[] { UsbExtenders.RexMac }, Broker.Wait(usb.Requestor.GetAllDevicesExtendedInformation(new DeviceExtendedInformationRequest(0, UsbExtenders.LexIP))).PairedMacAddress);

                Assert.True(AcknowledgeResponse.IsAcknowledged(Broker.Wait(usb.Requestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, UsbExtenders.RexMac, UsbExtenders.LexIP)))));
                Assert.Empty(Broker.Wait(usb.Requestor.GetAllDevicesExtendedInformation(new DeviceExtendedInformationRequest(0, UsbExtenders.LexIP))).PairedMacAddress);
                Assert.True(AcknowledgeResponse.IsNack(Broker.Wait(usb.Requestor.RemoveDevicePairing(new RemoveDevicePairingRequest(0, UsbExtenders.RexMac, UsbExtenders.LexIP)))));
            }
        }

        [Fact]
        public void FilterAndResetAreAcknowledgedAndSilenceFails()
        {
            using (var usb = new UsbExtenders())
            {
                Assert.True(AcknowledgeResponse.IsAcknowledged(Broker.Wait(usb.Requestor.SetFilteringStrategy(new FilterStrategyRequest(0, USBFiltering.BLOCKMASSSTORAGE, UsbExtenders.LexIP)))));
                Assert.Equal(USBFiltering.BLOCKMASSSTORAGE, Broker.Wait(usb.Requestor.GetConfigurationInformation(new ConfigurationInformationRequest(0, UsbExtenders.LexIP))).FilterStrategy);
                usb.Requestor.ResetDeviceAsync(new ResetDeviceRequest(0, UsbExtenders.LexMac, UsbExtenders.LexIP)).Wait(10000);
                Broker.WaitFor(() => Broker.Wait(usb.Requestor.GetConfigurationInformation(new ConfigurationInformationRequest(0, UsbExtenders.LexIP))).FilterStrategy == USBFiltering.ALLOWALL);

                var silent = usb.Requestor.GetConfigurationInformation(new ConfigurationInformationRequest(0, UsbExtenders.NobodyIP));
                Assert.True(silent.Wait(45000), "a request nobody answers must end");
                Assert.NotEqual(Commands.REQUEST_CONFIGURATION_INFORMATION, silent.Result.Command);
                Assert.True(string.IsNullOrEmpty(silent.Result.IP));
            }
        }

        [Fact]
        public void TransportReportsUnsentAndUnansweredFrames()
        {
            using (var usb = new UsbExtenders())
            using (var transport = new Echo.MessageProcessor.Icron())
            {
                string frame;
                new Echo.MessageSerializerDeserializer.Icron().Serialize(new ConfigurationInformationRequest(0, UsbExtenders.NobodyIP), out frame);

                Assert.False(Broker.Wait(transport.Publish(string.Empty, frame, "not an address", string.Empty, string.Empty)));
                var watch = Stopwatch.StartNew();
                var unanswered = transport.Request(string.Empty, frame, UsbExtenders.NobodyIP, string.Empty, string.Empty, 0, 500);
                Assert.True(unanswered.Wait(5000), "a request nobody answers must end after its timeout");
                Assert.Equal((byte)Commands.NEGATIVE_ACKNOWLEDGE, unanswered.Result.Buffer[9]);
                Assert.InRange(watch.ElapsedMilliseconds, 400, 4000);
            }
        }

        [Fact]
        public void PingAnswersOnlyForAnExtender()
        {
            using (var usb = new UsbExtenders())
            {
                NetworkNamespace.Exec("chmod", "+x xusbnetcfg.exe");

                Assert.True(XUSBNetHelper.Ping(UsbExtenders.LexIP));
                Assert.False(XUSBNetHelper.Ping(UsbExtenders.NobodyIP));
                Assert.False(XUSBNetHelper.Ping("not an address"));
            }
        }
    }
}
