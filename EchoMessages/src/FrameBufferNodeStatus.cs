/*
 * Reports the video format a frame buffer node receives as its source.
 */
namespace Echo.Messages
{
	public class FrameBufferNodeStatus
	{
		public FrameBufferNodeStatus(VideoFormat source_video)
		{
			SourceVideo = source_video;
		}

		public VideoFormat SourceVideo { get; set; }
	}
}
