/*
 * Sets genlock video output on a target with a width, a height, a frame rate and an optional
 * aspect ratio mode; the constructor fixes the display mode to genlock.
 */
using Echo.Messages.Enums;
using Echo.Messages.Requests.VideoFormatArguments;

namespace Echo.Messages.Requests
{
    public class SetVideoGenlockRequest : SetVideoRequest
    {
        public AspectRatioMode? AspectRatioMode { get; set; } 
        public int Width { get; set; }
        public int Height { get; set; }
        public int Fps { get; set; }

        public SetVideoGenlockRequest(TargetGroups targetGroup, string target,AspectRatioMode? aspectRatioMode, int width, int height, int fps)
            : base(targetGroup, target, DisplayMode.genlock)
        {
            this.AspectRatioMode = aspectRatioMode;
            this.Width = width;
            this.Height = height;
            this.Fps = fps;
        }
    }
}
