/*
 * Sets fastswitch video output on a target with a width, a height, a frame rate and an optional
 * aspect ratio mode that stays null when unset. The constructor fixes the display mode to
 * fastswitch.
 */
using Echo.Messages.Requests.VideoFormatArguments;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class SetVideoFastswitchRequest : SetVideoRequest
    {
        public AspectRatioMode? AspectRatioMode { get; set; } 
        public int Width { get; set; }
        public int Height { get; set; }
        public int Fps { get; set; }

        public SetVideoFastswitchRequest(TargetGroups targetGroup, string target, AspectRatioMode? aspectRatioMode, int width, int height, int fps)
            : base(targetGroup, target, DisplayMode.fastswitch)
        {
            this.AspectRatioMode = aspectRatioMode;
            this.Width = width;
            this.Height = height;
            this.Fps = fps;
        }
    }
}
