/*
 * Reports an HDMI encoder node's HDCP protection and version, HDMI 2.0 support, source stability
 * and video format, plus an optional video detail object. It has the same shape as the decoder
 * status but no audio fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class HdmiEncoderNodeStatus
	{
		public HdmiEncoderNodeStatus(bool hdcp_proctected, HDCPVersion hdcp_version, bool hdmi_2_0_support, bool source_stable, VideoFormat video, bool has_video_details, VideoFormatDetails video_details)
		{
			HdcpProtected = hdcp_proctected;
			HdcpVersion = hdcp_version;
			Hdmi20Support = hdmi_2_0_support;
			SourceStable = source_stable;
			Video = video;
			// HasVideoDetails is not derived from VideoDetails, so callers must set both.
			HasVideoDetails = has_video_details;
			VideoDetails = video_details;
		}

		public bool HdcpProtected { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public HDCPVersion HdcpVersion { get; set; }

		public bool Hdmi20Support { get; set; }
		
		public bool SourceStable { get; set; }

		public VideoFormat Video { get; set; }

		public bool HasVideoDetails { get; set; }

		public VideoFormatDetails VideoDetails { get; set; }

	}
}
