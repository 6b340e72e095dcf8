using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Echo.Messages;
using Echo.Messages.Responses;
using IxtaRioControlServer;
using WelrolorExtensionConfigUtility;
using Xunit;

namespace Echo.Tests
{
    /// <summary>
    /// The desktop program's connection to the control server, against the stand-in on 127.0.0.1 at the
    /// port WelrolorInteraction always uses (6970), so these tests run one after another.
    /// </summary>
    public class WelrolorInteractionTests
    {
        private const int Port = 6970;

        private static ControlServer StartServer(bool asyncByDefault = false)
        {
            var server = new ControlServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.json")) { AsyncByDefault = asyncByDefault };
            Assert.Equal(Port, server.Start(Port));
            return server;
        }

        private static T Wait<T>(Task<T> task)
        {
            Assert.True(task.Wait(TimeSpan.FromSeconds(10)), "no reply from the control server");
            return task.Result;
        }

        private static DeviceObject Device(WelrolorInteraction interaction, string id)
        {
            DeviceOrDeviceGroupInformationResponse response = Wait(interaction.GetDevices());
            Assert.True(response.IsSuccess, response.ErrorMessage);
            return response.ResponseResult.Devices.Single(d => d.DeviceID == id);
        }

        [Fact]
        public void GetDevicesListsTheServersDevices()
        {
            using (ControlServer server = StartServer())
            using (var interaction = new WelrolorInteraction("127.0.0.1"))
            {
                Assert.True(interaction.IsConnected);
                DeviceOrDeviceGroupInformationResponse response = Wait(interaction.GetDevices());

                Assert.True(response.IsSuccess, response.ErrorMessage);
                Assert.Equal(new[] { "rx1", "rx2", "rx3", "tx1", "tx2" }, response.ResponseResult.Devices.Select(d => d.DeviceID).OrderBy(id => id));
                DeviceObject tx1 = response.ResponseResult.Devices.Single(d => d.DeviceID == "tx1");
                Assert.Equal("169.254.1.1", tx1.NetworkInterface.IP.IPAddress);
                Assert.Equal("4.1.0", tx1.Identity.FirmwareVersion);
            }
        }

        [Fact]
        public void SettingsChangeWhatTheNextGetDevicesReturns()
        {
            using (ControlServer server = StartServer())
            using (var interaction = new WelrolorInteraction("127.0.0.1"))
            {
                string edid = "00FFFFFFFFFFFF00" + new string('1', 240);
                DeviceObject before = Device(interaction, "tx2");
                Assert.Equal(0, before.ButtonLeft.Action.Value);
                Assert.True(before.HDMIDecoder.HdcpSupportEnable);

                Assert.True(Wait(interaction.EnableButton("tx2", 2)).IsSuccess);
                Assert.True(Wait(interaction.SetVideoInput("tx2", 32)).IsSuccess);
                Assert.True(Wait(interaction.EnableHDCP("tx2", false)).IsSuccess);
                Assert.True(Wait(interaction.DisableDHCP22("tx2", true)).IsSuccess);
                Assert.True(Wait(interaction.SetEdid("tx2", edid)).IsSuccess);

                DeviceObject after = Device(interaction, "tx2");
                Assert.Equal(2, after.ButtonLeft.Action.Value);
                Assert.Equal(32, after.ConnectorOptions.Value);
                Assert.False(after.HDMIDecoder.HdcpSupportEnable);
                Assert.True(after.HDMIDecoder.Hdcp22SupportDisable);
                Assert.Equal(edid, after.HDMIDecoder.Edid);
                Assert.False(Device(interaction, "tx1").HDMIDecoder.Hdcp22SupportDisable);
            }
        }

        [Fact]
        public void AProcessingReplyIsPolledToItsEnd()
        {
            using (ControlServer server = StartServer(asyncByDefault: true))
            using (var interaction = new WelrolorInteraction("127.0.0.1"))
            {
                DeviceOrDeviceGroupInformationResponse devices = Wait(interaction.GetDevices());
                Assert.Equal(Response.Statuses.SUCCESS, devices.Status);
                Assert.True(devices.RequestID > 0, "the reply came from request <id>");
                Assert.Equal(5, devices.ResponseResult.Devices.Count);

                Response set = Wait(interaction.EnableHDCP("tx1", false));
                Assert.Equal(Response.Statuses.SUCCESS, set.Status);
                Assert.True(set.RequestID > devices.RequestID);
                Assert.False(Device(interaction, "tx1").HDMIDecoder.HdcpSupportEnable);
            }
        }
    }
}
