using Echo.Messages;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Echo.Tests
{
    public class NodeObjectTests
    {
        private static NodeObject Read(string type)
        {
            return JsonConvert.DeserializeObject<NodeObject>(
                "{\"type\":\"" + type + "\",\"index\":1," +
                "\"configuration\":{\"edid\":\"00FF\",\"hdcp_support_enable\":true,\"hdcp_22_support_disable\":true}," +
                "\"status\":{\"hdcp_proctected\":true,\"source_stable\":true},\"inputs\":null}");
        }

        [Fact]
        public void KnownKindGetsTypedConfigurationAndStatus()
        {
            NodeObject node = Read("HDMI_DECODER");

            HdmiDecoderNodeConfig config = Assert.IsType<HdmiDecoderNodeConfig>(node.Configuration);
            Assert.Equal("00FF", config.Edid);
            Assert.True(config.HdcpSupportEnable);
            Assert.True(config.Hdcp22SupportDisable);
            HdmiDecoderNodeStatus status = Assert.IsType<HdmiDecoderNodeStatus>(node.Status);
            Assert.True(status.SourceStable);
            Assert.Equal(1, node.Index);
        }

        [Fact]
        public void StatusOnlyKindDropsConfiguration()
        {
            NodeObject node = Read("HDMI_ENCODER");

            Assert.Null(node.Configuration);
            Assert.IsType<HdmiEncoderNodeStatus>(node.Status);
        }

        [Fact]
        public void ConfigurationOnlyKindDropsStatus()
        {
            NodeObject node = Read("BUTTON");

            Assert.IsType<ButtonNodeConfig>(node.Configuration);
            Assert.Null(node.Status);
        }

        [Fact]
        public void UnknownKindKeepsTheLooseValues()
        {
            NodeObject node = Read("TOUCH_PANEL");

            Assert.Equal(NodeType.NULL_SOURCE, node.Type);
            Assert.Equal("00FF", (string)((JObject)node.Configuration)["edid"]);
            Assert.IsType<JObject>(node.Status);
        }
    }
}
