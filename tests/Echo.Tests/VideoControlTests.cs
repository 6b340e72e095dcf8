using System.Collections.Generic;
using System.Linq;
using Echo.IxtaRio.Translator;
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.IxtaRio.EventArgs.Fanout;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Tracing;
using Xunit;
using TranslatorHelper = Echo.IxtaRioTranslatorServerHelper.Helper;

namespace Echo.Tests
{
    public class VideoControlTests
    {
        [Fact]
        public void GetDevicesReturnsTheServersDevices()
        {
            using (var video = new VideoControl())
            {
                DeviceOrDeviceGroupInformationResponse response = Broker.Wait(video.Requestor.GetDevices(new DeviceOrDeviceGroupInformationRequest(TargetGroups.ALL, null, InformationSubsets.device)));

                Assert.True(response.IsSuccess);
                Assert.Equal(new[] { "rx1", "rx2", "rx3", "tx1", "tx2" }, response.ResponseResult.Devices.Select(d => d.DeviceID).OrderBy(id => id));
                Assert.All(response.ResponseResult.Devices, d => Assert.Equal(d.DeviceID.StartsWith("tx"), d.IsTransmitter));
                Assert.All(response.ResponseResult.Devices, d => Assert.Equal(DeviceState.CONNECTED, d.DeviceState));
            }
        }

        [Fact]
        public void JoinAndLeaveRouteAStream()
        {
            using (var video = new VideoControl())
            {
                video.Device("tx1");
                video.Device("rx1");

                var joined = Broker.Wait(video.Requestor.Join(new JoinRequest("tx1", StreamTypes.HDMI, 0, "rx1", TargetGroups.NONE, StreamTypes.NONE, 0, null, null)));
                Assert.True(joined.IsSuccess, joined.ErrorMessage);
                SubscriptionObject subscription = video.Device("rx1").Subscriptions.Single(s => s.Type == StreamTypes.HDMI && s.Index == 0);
                Assert.Equal("239.10.0.1", subscription.Configuration.Address);
                Assert.Equal(StreamState.STREAMING, subscription.Status.State);

                var left = Broker.Wait(video.Requestor.Leave(new LeaveRequest("rx1", TargetGroups.NONE, StreamTypes.HDMI, 0)));
                Assert.True(left.IsSuccess, left.ErrorMessage);
                Assert.Equal(StreamState.STOPPED, video.Device("rx1").Subscriptions.Single().Status.State);
                Assert.Equal(StreamState.STOPPED, left.ResponseResult.Devices.Single(d => d.DeviceID == "rx1").Subscriptions.Single().Status.State);

                // The translator learns of the leave, so joining again is sent to the server.
                Assert.True(Broker.Wait(video.Requestor.Join(new JoinRequest("tx1", StreamTypes.HDMI, 0, "rx1", TargetGroups.NONE, StreamTypes.NONE, 0, null, null))).IsSuccess);
                Assert.Equal(StreamState.STREAMING, video.Device("rx1").Subscriptions.Single().Status.State);

                // Likewise after a switch to another source.
                video.Device("tx2");
                video.Device("rx3");
                Assert.True(Broker.Wait(video.Requestor.Join(new JoinRequest("tx1", StreamTypes.HDMI, 0, "rx3", TargetGroups.NONE, StreamTypes.NONE, 0, null, null))).IsSuccess);
                var switched = Broker.Wait(video.Requestor.Switch(new SwitchRequest("tx2", StreamTypes.HDMI, 0, "rx3", StreamTypes.HDMI, 0)));
                Assert.True(switched.IsSuccess, switched.ErrorMessage);
                Assert.Equal("239.10.0.2", switched.ResponseResult.Devices.Single(d => d.DeviceID == "rx3").Subscriptions.Single().Configuration.Address);
                Assert.True(Broker.Wait(video.Requestor.Join(new JoinRequest("tx1", StreamTypes.HDMI, 0, "rx3", TargetGroups.NONE, StreamTypes.NONE, 0, null, null))).IsSuccess);
                Assert.Equal("239.10.0.1", video.Device("rx3").Subscriptions.Single().Configuration.Address);
            }
        }

        [Fact]
        public void PropertiesAndEdidChangeTheDevice()
        {
            using (var video = new VideoControl())
            {
                string edid = "00FFFFFFFFFFFF00" + new string('0', 240);
                video.Device("tx2");

                Assert.True(Broker.Wait(video.Requestor.SetProperty(new SetPropertyRequest(TargetGroups.NONE, "tx2", "nodes[HDMI_DECODER:0].configuration.hdcp_support_enable", "false"))).IsSuccess);
                Assert.True(Broker.Wait(video.Requestor.SetEDID(new SetEDIDRequest(TargetGroups.NONE, "tx2", edid))).IsSuccess);

                DeviceObject tx2 = Broker.Wait(video.Requestor.GetEDID(new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE, "tx2", InformationSubsets.edid))).ResponseResult.Devices.Single();
                Assert.Equal(edid, tx2.HDMIDecoder.Edid);
                Assert.False(tx2.HDMIDecoder.HdcpSupportEnable);
            }
        }

        [Fact]
        public void DeviceEventsReachTheListener()
        {
            using (var video = new VideoControl())
            using (Listener listener = TranslatorHelper.ResolveListener(video.Options, new NullLogger()))
            {
                var seen = new List<string>();
                listener.DeviceDisconnectedEvent += (s, e) => { lock (seen) seen.Add("disconnected:" + e.DeviceID); };
                listener.DeviceConnectedEvent += (s, e) => { lock (seen) seen.Add("connected:" + e.DeviceID); };

                video.Server.SetDeviceActive("rx2", false);
                Broker.WaitFor(() => { lock (seen) return seen.Count == 1; });
                video.Server.SetDeviceActive("rx2", true);
                Broker.WaitFor(() => { lock (seen) return seen.Count == 2; });

                Assert.Equal(new[] { "disconnected:rx2", "connected:rx2" }, seen);
            }
        }

        [Fact]
        public void CommandsOnUnknownDevicesComeBackAsErrors()
        {
            using (var video = new VideoControl())
            {
                DeviceOrDeviceGroupInformationResponse unknown = Broker.Wait(video.Requestor.GetDevices(new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE, "rx9", InformationSubsets.device)));
                Assert.Equal(Response.Statuses.ERROR, unknown.Status);
                Assert.Equal(ResponseError.Errors.RESOURCE_NOT_FOUND, unknown.Error.Error);

                DeviceOrDeviceGroupInformationResponse uncached = Broker.Wait(video.Requestor.Join(new JoinRequest("tx1", StreamTypes.HDMI, 0, "rx9", TargetGroups.NONE, StreamTypes.NONE, 0, null, null)));
                Assert.Equal(Response.Statuses.ERROR, uncached.Status);
            }
        }
    }
}
