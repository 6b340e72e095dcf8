/*
 * Asks a target to scale video to the given width and height; the constructor always sets the
 * display mode to wall through the base constructor.
 */
using Echo.Messages.Enums;
using Echo.Messages.Requests.VideoFormatArguments;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Echo.Messages.Requests
{
    public class SetScalerRequest : SetVideoRequest
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public SetScalerRequest(TargetGroups targetGroup, string target, int width, int height)
            : base(targetGroup, target, DisplayMode.wall)
        {
            this.Width = width;
            this.Height = height;           
        }
    }
}
