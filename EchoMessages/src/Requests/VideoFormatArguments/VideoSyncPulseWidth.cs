/*
 * Renders its two values as "pulse H V", so 44 and 5 give "pulse 44 5"; VideoFormatArg appends
 * this when VideoSyncPulseWidth is non-null.
 */
namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class VideoSyncPulseWidth
    {
        /// <summary>
        /// pulse hsync_pulse_width
        /// </summary>
        public int HorizontalSyncPulse { get; set; }
        /// <summary>
        /// pulse vsync_pulse_width
        /// </summary>
        public int VerticalSyncPulse { get; set; }

        public override string ToString()
        {
            return $"pulse {HorizontalSyncPulse} {VerticalSyncPulse}";
        }
    }
}
