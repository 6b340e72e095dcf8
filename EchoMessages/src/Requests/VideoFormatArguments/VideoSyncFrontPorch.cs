/*
 * Renders its two values as "front_porch H V", so 88 and 4 give "front_porch 88 4"; VideoFormatArg
 * appends this when FrontPorch is non-null.
 */
namespace Echo.Messages.Requests.VideoFormatArguments
{
    public class VideoSyncFrontPorch
    {
        /// <summary>
        /// front_porch hsync_front_porch
        /// </summary>
        public int HsyncFrontPorch { get; set; }
        /// <summary>
        /// front_porch vsync_front_porch
        /// </summary>
        public int VsyncFrontPorch { get; set; }

        public override string ToString()
        {
            return $"front_porch {HsyncFrontPorch} {VsyncFrontPorch}";
        }
    }
}
