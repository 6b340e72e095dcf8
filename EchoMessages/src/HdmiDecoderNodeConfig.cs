/*
 * Configures an HDMI decoder node with an EDID string and two HDCP-related flags. Each value is
 * stored exactly as passed, with no validation.
 */
namespace Echo.Messages
{
	public class HdmiDecoderNodeConfig
	{
		public HdmiDecoderNodeConfig(string edid, bool hdcp_support_enable, bool hdcp_22_support_disable)
		{
			Edid = edid;
			HdcpSupportEnable = hdcp_support_enable;
			Hdcp22SupportDisable = hdcp_22_support_disable;
		}

		public string Edid { get; set; }

		public bool HdcpSupportEnable { get; set; }

		public bool Hdcp22SupportDisable { get; set; }
	}
}
