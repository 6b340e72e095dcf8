/*
 * Reports a scaler node's status as the VideoFormat it holds.
 */
namespace Echo.Messages
{
    public class ScalerNodeStatus
    {
        public VideoFormat Video { get; set; }

        public ScalerNodeStatus(VideoFormat video)
        {
            Video = video;
        }
    }
}
