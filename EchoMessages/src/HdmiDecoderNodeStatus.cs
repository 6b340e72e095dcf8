/*
 * Reports an HDMI decoder node's input state: HDCP protection and version, HDMI 2.0 support,
 * source stability and video format. It also carries optional video and audio detail objects and
 * audio downmix support. HdcpVersion serializes as its enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class HdmiDecoderNodeStatus
	{
		public HdmiDecoderNodeStatus(bool hdcp_proctected, HDCPVersion hdcp_version, bool hdmi_2_0_support, bool source_stable, VideoFormat video, bool has_video_details, VideoFormatDetails video_details, bool has_audio_details, AudioFormatDetails audio_details, bool audio_downmix_support)
		{
			HdcpProtected = hdcp_proctected;
			HdcpVersion = hdcp_version;
			Hdmi20Support = hdmi_2_0_support;
			SourceStable = source_stable;
			Video = video;
			// HasVideoDetails and HasAudioDetails are set apart from their detail objects, and
			// nothing checks them against each other. A flag can therefore be true while its
			// object is null, so readers should check both.
			HasVideoDetails = has_video_details;
			VideoDetails = video_details;
			HasAudioDetails = has_audio_details;
			AudioDetails = audio_details;
			AudioDownmixSupport = audio_downmix_support;
		}

		public bool HdcpProtected { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public HDCPVersion HdcpVersion { get; set; }

		public bool Hdmi20Support { get; set; }
		
		public bool SourceStable { get; set; }

		public VideoFormat Video { get; set; }

		public bool HasVideoDetails { get; set; }

		public VideoFormatDetails VideoDetails { get; set; }

		public bool HasAudioDetails { get; set; }

		public AudioFormatDetails AudioDetails { get; set; }

		public bool AudioDownmixSupport { get; set; }

	}
}
