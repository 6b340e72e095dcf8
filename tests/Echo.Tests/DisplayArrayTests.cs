using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Echo.IxtaRio.Requestor;
using Echo.IxtaRioTranslatorServer;
using Echo.Messages;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.Config;
using Echo.Messages.Config.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Messages.Enums;
using Echo.Messages.GlobalSettings;
using Echo.Tracing;
using Xunit;
using TranslatorHelper = Echo.IxtaRioTranslatorServerHelper.Helper;

namespace Echo.Tests
{
    public class DisplayArrayTests
    {
        /// <summary>
        /// The video control chain with the aggregate translator built as the helper builds it, and the
        /// Icron translator it asks about USB extenders (none on this network).
        /// </summary>
        private sealed class DisplayArrays : IDisposable
        {
            public readonly VideoControl Video;
            private readonly Echo.IcronTranslatorServer.SingleCommandTranslator icron;
            private readonly AggregateCommandTranslator aggregate;

            public DisplayArrays(string devicesFile = "devices.json")
            {
                Video = new VideoControl(devicesFile);
                Directory.CreateDirectory(Echo.Utilities.WelrolorPath.ConfigDirectory);
                icron = Echo.IcronTranslatorServerHelper.Helper.ResolveSingleCommandTranslator(Video.Options);
                aggregate = TranslatorHelper.ResolveAggregateCommandTranslator(Video.Options, new NullLogger(), new Settings(),
                    TranslatorHelper.ResolveCommandRequestorNullLogger(Video.Options));
            }

            public string Subscribed(string rx)
            {
                var s = Video.Device(rx).Subscriptions.Single(x => x.Type == StreamTypes.HDMI && x.Index == 0);
                return s.Status.State == StreamState.STREAMING ? s.Configuration.Address : "";
            }

            public FrameBufferNodeConfig FrameBuffer(string rx)
            {
                return Video.Device(rx).FrameBuffer;
            }

            /// <summary>Joins the receivers to the transmitter (asking for each device first puts it in the translator's cache).</summary>
            public void Join(string tx, params string[] rxs)
            {
                Video.Device(tx);
                foreach (string rx in rxs)
                {
                    Video.Device(rx);
                    Assert.True(Broker.Wait(Video.Requestor.Join(new JoinRequest(tx, StreamTypes.HDMI, 0, rx, TargetGroups.NONE, StreamTypes.NONE, 0, null, null))).IsSuccess);
                }
            }

            public void Dispose()
            {
                aggregate.Dispose();
                icron.Dispose();
                Video.Dispose();
            }
        }

        /// <summary>One row of receivers showing the given resolution at 60 Hz.</summary>
        private static DisplayArrayConfigurationObject Array(int width, int height, params string[] rxs)
        {
            return new DisplayArrayConfigurationObject(Guid.NewGuid(), "wall", 1, rxs.Length, 0, 0, 0, 0, new VICParameters(width, height, 60, 16.0 / 9),
                rxs.Select((rx, i) => new DeviceArrayObject(rx, 0, i)).ToList(), new List<string>(), null);
        }

        [Fact]
        public void XYTakeClearRoutesATransmitterToReceiversAndClearsThem()
        {
            using (var arrays = new DisplayArrays())
            {
                DeviceObject tx = arrays.Video.Device("tx2");
                var rxs = new List<DeviceObject> { arrays.Video.Device("rx1"), arrays.Video.Device("rx3") };
                var levels = new List<StreamTypes> { StreamTypes.HDMI };

                Assert.True(Broker.Wait(arrays.Video.Requestor.XYTakeClear(new XYTakeClearRequest("token", tx, rxs, levels, false))).IsSuccess);
                Broker.WaitFor(() => arrays.Subscribed("rx1") == "239.10.0.2" && arrays.Subscribed("rx3") == "239.10.0.2");
                Assert.Equal("", arrays.Subscribed("rx2"));

                Assert.True(Broker.Wait(arrays.Video.Requestor.XYTakeClear(new XYTakeClearRequest("token", tx, rxs, levels, true))).IsSuccess);
                Assert.Equal(new[] { "", "" }, new[] { arrays.Subscribed("rx1"), arrays.Subscribed("rx3") });
            }
        }

        [Fact]
        public void ClearingDisplayArraysAndWindowsResetsReceiversAndLeavesTheirStreams()
        {
            using (var arrays = new DisplayArrays())
            {
                arrays.Join("tx1", "rx1", "rx2");
                Assert.True(Broker.Wait(arrays.Video.Requestor.ClearDisplayArrays(new ClearDisplayArraysRequest(new List<DisplayArrayConfigurationObject> { Array(1920, 1080, "rx1", "rx2") }))).IsSuccess);
                Broker.WaitFor(() => arrays.Subscribed("rx1") == "" && arrays.Subscribed("rx2") == "");
                // A monitor that takes no fastswitch reset (a transmitter) makes the clear fail.
                Assert.False(Broker.Wait(arrays.Video.Requestor.ClearDisplayArrays(new ClearDisplayArraysRequest(new List<DisplayArrayConfigurationObject> { Array(1920, 1080, "rx3", "tx1") }))).IsSuccess);
                Assert.Equal(new[] { "FAST_SWITCHED 1920x1080@60", "FAST_SWITCHED 1920x1080@60" },
                    new[] { "rx1", "rx2" }.Select(rx => arrays.FrameBuffer(rx)).Select(f => f.DisplayMode + " " + f.Width + "x" + f.Height + "@" + f.FramesPerSecond));

                arrays.Join("tx2", "rx1", "rx2");
                var window = new MultiviewLayoutWindow(0, 0, 1280, 720, 0, 0, "tx2", StreamTypes.HDMI, 0, null, 0, 1, StreamTypes.HDMI, 0);
                var clear = new WindowsToClear { DisplayArray = Array(1280, 720, "rx1", "rx2"), FastswitchWindows = new List<MultiviewLayoutWindow> { window } };
                Assert.True(Broker.Wait(arrays.Video.Requestor.ClearWindows(new ClearWindowsRequest(new List<WindowsToClear> { clear }))).IsSuccess);
                Assert.Equal(new[] { "239.10.0.2", "" }, new[] { arrays.Subscribed("rx1"), arrays.Subscribed("rx2") });
                Assert.Equal(new[] { 1920, 1280 }, new[] { arrays.FrameBuffer("rx1").Width, arrays.FrameBuffer("rx2").Width });
            }
        }

        [Fact]
        public void CopySettingsFromSourceCopiesPropertiesAndEdid()
        {
            using (var arrays = new DisplayArrays())
            {
                ITranslatorRequestor video = arrays.Video.Requestor;
                string edid = "00FFFFFFFFFFFF00" + new string('7', 240);
                arrays.Video.Device("tx1");
                arrays.Video.Device("tx2");
                Assert.True(Broker.Wait(video.SetProperty(new SetPropertyRequest(TargetGroups.NONE, "tx2", "nodes[HDMI_DECODER:0].configuration.hdcp_support_enable", "false"))).IsSuccess);
                Assert.True(Broker.Wait(video.SetProperty(new SetPropertyRequest(TargetGroups.NONE, "tx2", "nodes[BUTTON:0].configuration.action.value", "2"))).IsSuccess);
                Assert.True(Broker.Wait(video.SetEDID(new SetEDIDRequest(TargetGroups.NONE, "tx2", edid))).IsSuccess);

                Response copied = Broker.Wait(video.CopySettingsFromSource(new CopySettingsFromSourceRequest("token", "tx2", null, new List<string> { "tx1" })));
                Assert.True(copied.IsSuccess, copied.ErrorMessage);
                DeviceObject tx1 = Broker.Wait(video.GetEDID(new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE, "tx1", InformationSubsets.edid))).ResponseResult.Devices.Single();
                Assert.Equal(edid, tx1.HDMIDecoder.Edid);
                Assert.False(tx1.HDMIDecoder.HdcpSupportEnable);
                Assert.Equal(2, Convert.ToInt32(tx1.ButtonLeft.Action.Value));
                Assert.Equal("tx1", tx1.Configuration.DeviceName);
            }
        }

        [Fact]
        public void SetIPsGivesDevicesTheAddressesAskedFor()
        {
            using (var arrays = new DisplayArrays())
            {
                arrays.Video.Device("rx1");
                arrays.Video.Device("rx2");
                var ips = new List<SetIPRequest>
                {
                    new SetIPRequest(TargetGroups.NONE, "rx1", IPAddressType.manual, "198.51.100.11", "255.255.255.0", "198.51.100.1"),
                    new SetIPRequest(TargetGroups.NONE, "rx2", IPAddressType.manual, "198.51.100.12", "255.255.255.0", "198.51.100.1")
                };
                Assert.True(Broker.Wait(arrays.Video.Requestor.SetIPs(new SetIPsRequest(ips))).IsSuccess);

                Assert.Equal(new[] { "MANUAL 198.51.100.11 255.255.255.0 198.51.100.1", "MANUAL 198.51.100.12 255.255.255.0 198.51.100.1" }, new[] { "rx1", "rx2" }.Select(rx =>
                {
                    var ip = arrays.Video.Server.GetDevice(rx)["nodes"].Single(n => (string)n["type"] == "NETWORK_INTERFACE")["configuration"]["ip"];
                    return ip["mode"] + " " + ip["address"] + " " + ip["mask"] + " " + ip["gateway"];
                }));
            }
        }

        [Fact]
        public void ApplyLayoutPutsReceiversInTheLayoutsModesAndReportsItsLayers()
        {
            // Multiview layouts are named after the last four characters of their receiver's ID.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText(Path.Combine(folder, "devices.multiview.json"), File.ReadAllText(Path.Combine(folder, "devices.json")).Replace("\"rx3\"", "\"rx000003\""));
            using (var arrays = new DisplayArrays("devices.multiview.json"))
            using (var configuration = Echo.ConfigurationServerHelper.Helper.ResolveConfigurationListenerNullLogger(arrays.Video.Options))
            {
                DisplayArrayConfigurationObject wall = Array(1920, 1080, "rx1", "rx2", "rx000003");
                configuration.OnGetDisplayArraysByIDRequestEvent += (s, e) => configuration.SendResponse(
                    new GetDisplayArrayByIDResponse(true, null, new List<DisplayArrayConfigurationObject> { wall }), e.ReplyTo, e.CorrelationID);
                configuration.OnSetLastLayoutOnDisplayArrayRequestEvent += (s, e) => configuration.SendResponse(new SetLastLayoutOnDisplayArrayResponse(true, null), e.ReplyTo, e.CorrelationID);
                var devices = new[] { "tx1", "tx2", "rx1", "rx2", "rx000003" }.Select(arrays.Video.Device).ToList();
                configuration.OnGetConnectedDevicesRequestEvent += (s, e) => configuration.SendResponse(new GetAllDevicesResponse(true, null, devices), e.ReplyTo, e.CorrelationID);
                configuration.OnGetDevicesByIDRequestEvent += (s, e) => configuration.SendResponse(new GetDevicesByIDResponse(true, null, devices.Where(d => e.ID.Contains(d.DeviceID)).ToList()), e.ReplyTo, e.CorrelationID);

                var spanning = new MultiviewLayoutWindow(0, 0, 1920, 1080, 0, 0, "tx1", StreamTypes.HDMI, 0, null, 0, 0, StreamTypes.HDMI, 0, 0, 0, 200, 100);
                var halves = new[] { "tx1", "tx2" }.Select((tx, i) => new MultiviewLayoutWindow(0, 0, 1920, 1080, 0, 0, tx, StreamTypes.HDMI, 0, null, 0, 2, StreamTypes.HDMI, 0, 0, 50 * i, 50, 100)).ToList();
                var layout = new DisplayArrayLayoutObject(Guid.NewGuid(), "layout", wall.ID.ToString(), wall.ID.ToString(), null,
                    new List<LayoutConfigurationObject> { new LayoutConfigurationObject(Guid.NewGuid(), "multiview", TargetGroups.NONE, AspectRatioMode.stretch, 60, halves, OutputMode.MULTIVIEW, 1920, 1080) },
                    new List<LayoutConfigurationObject> { new LayoutConfigurationObject(Guid.NewGuid(), "wall", TargetGroups.NONE, AspectRatioMode.stretch, 60, new List<MultiviewLayoutWindow> { spanning }, OutputMode.WALL, 1920, 1080) });
                ApplyLayoutResponse applied = Broker.Wait(arrays.Video.Requestor.ApplyLayout(new ApplyLayoutRequest("token", wall, layout)));

                Assert.True(applied.IsSuccess, applied.ErrorMessage);
                Assert.Equal(new[] { "rx000003:0 tx1", "rx000003:1 tx2", "rx1:0 tx1", "rx2:0 tx1" },
                    applied.ResponseResult.LayersApplied.Select(l => l.ReceiverDeviceID + ":" + l.ReceiverSurface + " " + l.TransmitterDeviceID).OrderBy(l => l));
                Assert.Equal(new[] { "WALL_GENLOCKED 0 239.10.0.1", "WALL_GENLOCKED 960 239.10.0.1", "MULTIVIEW 0 239.10.1.1" }, new[] { "rx1", "rx2", "rx000003" }.Select(rx =>
                    arrays.FrameBuffer(rx).DisplayMode + " " + arrays.FrameBuffer(rx).HorizontalOffset + " " + arrays.Subscribed(rx)));
                SubscriptionObject second = arrays.Video.Device("rx000003").Subscriptions.Single(x => x.Type == StreamTypes.HDMI && x.Index == 1);
                Assert.Equal("239.10.1.2 STREAMING", second.Configuration.Address + " " + second.Status.State);
            }
        }

        [Fact]
        public void AWallWindowOffTheFirstReceiversEdgeGivesEachReceiverItsPartBehindTheBezels()
        {
            using (var arrays = new DisplayArrays())
            using (var configuration = Echo.ConfigurationServerHelper.Helper.ResolveConfigurationListenerNullLogger(arrays.Video.Options))
            {
                DisplayArrayConfigurationObject wall = new DisplayArrayConfigurationObject(Guid.NewGuid(), "column", 3, 1, 10, 10, 0, 0, new VICParameters(1920, 1080, 60, 16.0 / 9),
                    new[] { "rx1", "rx2", "rx3" }.Select((rx, i) => new DeviceArrayObject(rx, i, 0)).ToList(), new List<string>(), null);
                configuration.OnGetDisplayArraysByIDRequestEvent += (s, e) => configuration.SendResponse(
                    new GetDisplayArrayByIDResponse(true, null, new List<DisplayArrayConfigurationObject> { wall }), e.ReplyTo, e.CorrelationID);
                configuration.OnSetLastLayoutOnDisplayArrayRequestEvent += (s, e) => configuration.SendResponse(new SetLastLayoutOnDisplayArrayResponse(true, null), e.ReplyTo, e.CorrelationID);
                var devices = new[] { "tx1", "rx1", "rx2", "rx3" }.Select(arrays.Video.Device).ToList();
                configuration.OnGetConnectedDevicesRequestEvent += (s, e) => configuration.SendResponse(new GetAllDevicesResponse(true, null, devices), e.ReplyTo, e.CorrelationID);
                configuration.OnGetDevicesByIDRequestEvent += (s, e) => configuration.SendResponse(new GetDevicesByIDResponse(true, null, devices.Where(d => e.ID.Contains(d.DeviceID)).ToList()), e.ReplyTo, e.CorrelationID);

                // Starts half way down rx1 and runs to the bottom of rx3: 2700 of the wall's pixel rows.
                var window = new MultiviewLayoutWindow(0, 0, 1920, 1080, 0, 0, "tx1", StreamTypes.HDMI, 0, null, 0, 0, StreamTypes.HDMI, 0, 0, 0, 100, 250) { DestTop = 540 };
                var layout = new DisplayArrayLayoutObject(Guid.NewGuid(), "layout", wall.ID.ToString(), wall.ID.ToString(), null, null,
                    new List<LayoutConfigurationObject> { new LayoutConfigurationObject(Guid.NewGuid(), "wall", TargetGroups.NONE, AspectRatioMode.stretch, 60, new List<MultiviewLayoutWindow> { window }, OutputMode.WALL, 1920, 1080) });
                ApplyLayoutResponse applied = Broker.Wait(arrays.Video.Requestor.ApplyLayout(new ApplyLayoutRequest("token", wall, layout)));

                Assert.True(applied.IsSuccess, applied.ErrorMessage);
                // The source's 1080 rows over 2700: rx1 shows from row 0, rx2 from 216 and rx3 from 648, each below the
                // first moved down by its own top bezel.
                Assert.Equal(new[] { 0, 226, 658 }, new[] { "rx1", "rx2", "rx3" }.Select(rx => arrays.FrameBuffer(rx).VerticalOffset));
            }
        }

        [Fact]
        public void IcronIPWrittenOverRS232ReadsBackTheSame()
        {
            using (var arrays = new DisplayArrays())
            {
                arrays.Video.Device("rx1");
                var ip = new SetIPRequest(TargetGroups.NONE, "rx1", IPAddressType.manual, "198.51.100.21", "255.255.255.0", "198.51.100.1");
                var set = Broker.Wait(arrays.Video.Requestor.SetIcronIP(new SetIcronIPRequest(ip, "02:00:00:00:01:01", "169.254.2.1")));
                Assert.True(set.IsSuccess, set.ErrorMessage);
                var malformed = new SetIPRequest(TargetGroups.NONE, "rx1", IPAddressType.manual, "198.51.100.x", "255.255.255.0", "198.51.100.1");
                Assert.False(Broker.Wait(arrays.Video.Requestor.SetIcronIP(new SetIcronIPRequest(malformed, "02:00:00:00:01:01", "169.254.2.1"))).IsSuccess);

                GetIndividualIcronInfoResponse got = Broker.Wait(arrays.Video.Requestor.GetIndividualIcronInfo(new GetIndividualIcronInfoRequest("rx1")));
                Assert.True(got.IsSuccess, got.ErrorMessage);
                Assert.Equal("MANUAL 198.51.100.21 255.255.255.0 198.51.100.1", got.IcronInfo.NetworkMode + " " + got.IcronInfo.IP + " " + got.IcronInfo.Subnet + " " + got.IcronInfo.Gateway);
                Assert.All(arrays.Video.Device("rx1").Streams.Where(x => x.Type == StreamTypes.RS232), x => Assert.Equal(StreamState.STOPPED, x.Status.State));
            }
        }
    }
}
