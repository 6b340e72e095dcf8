using System.Collections.Generic;
using System.Linq;
using Echo.Messages;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Newtonsoft.Json;
using Xunit;

namespace Echo.Tests
{
    public class VideoControlSerializerTests
    {
        private static string Line<T>(T request)
        {
            string line;
            new Echo.MessageSerializerDeserializer.IxtaRio().Serialize(request, out line);
            return line;
        }

        [Fact]
        public void RequestsBecomeProtocolCommandLines()
        {
            Assert.Equal("get rx1 device", Line(new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE, "rx1", InformationSubsets.device)));
            Assert.Equal("get ALL_RX edid", Line(new DeviceOrDeviceGroupInformationRequest(TargetGroups.ALL_RX, null, InformationSubsets.edid)));
            Assert.Equal("join tx1:HDMI:0 rx1:0", Line(new JoinRequest("tx1", StreamTypes.HDMI, 0, "rx1", TargetGroups.NONE, StreamTypes.NONE, 0, null, null)));
            Assert.Equal("join tx1:HDMI:0 ALL_RX:HDMI:1", Line(new JoinRequest("tx1", StreamTypes.HDMI, 0, null, TargetGroups.ALL_RX, StreamTypes.HDMI, 1, null, null)));
            Assert.Equal("leave rx1:HDMI:0", Line(new LeaveRequest("rx1", TargetGroups.NONE, StreamTypes.HDMI, 0)));
            Assert.Equal("switch tx2:hdmi:0 rx1:0", Line(new SwitchRequest("tx2", StreamTypes.HDMI, 0, "rx1", StreamTypes.NONE, 0)));
            Assert.Equal("start tx1:HDMI:0 239.1.1.1", Line(new StartRequest(TargetGroups.NONE, "tx1", StreamTypes.HDMI, 0, "239.1.1.1")));
            Assert.Equal("stop tx1:HDMI:0 free", Line(new StopRequest(TargetGroups.NONE, "tx1", StreamTypes.HDMI, 0, true)));
            Assert.Equal("stop ALL_TX", Line(new StopRequest(TargetGroups.ALL_TX, null, null, null)));
            Assert.Equal("set rx1 property configuration.device_name Lobby", Line(new SetPropertyRequest(TargetGroups.NONE, "rx1", "configuration.device_name", "Lobby")));
            Assert.Equal("set tx1 edid 00FFFFFFFFFFFF00", Line(new SetEDIDRequest(TargetGroups.NONE, "tx1", "00FFFFFFFFFFFF00")));
            Assert.Equal("set rx1 ip mode manual address 10.0.0.5 mask 255.0.0.0 gateway 10.0.0.1", Line(new SetIPRequest(TargetGroups.NONE, "rx1", IPAddressType.manual, "10.0.0.5", "255.0.0.0", "10.0.0.1")));
            Assert.Equal("set rx1 ip mode dhcp", Line(new SetIPRequest(TargetGroups.NONE, "rx1", IPAddressType.dhcp, null, null, null)));
            Assert.Equal("require blueriver_api 2.18.0.0", Line(new RequireRequest("blueriver_api", "2.18.0.0")));
            Assert.Equal("mode async on", Line(new ModeAsyncRequest(true)));
            Assert.Equal("request 5", Line(new ResultCompletionRequest(5, typeof(Response).ToString())));
            Assert.Equal("event", Line(new EventsRequest(null)));
            Assert.Equal("event 3", Line(new EventsRequest(3)));
            Assert.Equal("layout L window 1 position 0 0 size 960 540 target 0", Line(new LayoutWindowRequest("L", 1, 0, 0, 960, 540, null, null, 0, false, false)));
        }

        [Fact]
        public void ConfigurablePropertiesOfATransmitterAreSetCommands()
        {
            DeviceObject tx = JsonConvert.DeserializeObject<DeviceObject>("{\"device_id\":\"tx1\"," +
                "\"identity\":{\"engine\":\"BLUERIVER_NT\",\"is_receiver\":false,\"is_transmitter\":true}," +
                "\"configuration\":{\"device_name\":\"Lobby TX\"}," +
                "\"nodes\":[{\"type\":\"HDMI_DECODER\",\"index\":0,\"configuration\":{\"edid\":\"00FF\",\"hdcp_support_enable\":true,\"hdcp_22_support_disable\":true},\"status\":{},\"inputs\":[{\"name\":\"main\",\"index\":0,\"configuration\":{\"source\":{\"value\":1}}}]}]}");

            List<string> lines = new Echo.MessageSerializerDeserializer.IxtaRio().DeserializeConfigurableProperties(tx)
                .Select(p => { p.Target = "tx2"; return Line(p); }).ToList();

            Assert.Contains("set tx2 property configuration.device_name Lobby TX", lines);
            Assert.Contains("set tx2 property nodes[HDMI_DECODER:0].inputs[main:0].configuration.source.value 1", lines);
            Assert.Contains("set tx2 property nodes[HDMI_DECODER:0].configuration.hdcp_support_enable True", lines);
            Assert.Contains("set tx2 property nodes[HDMI_DECODER:0].configuration.hdcp_22_support_disable True", lines);
        }
    }
}
