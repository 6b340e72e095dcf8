/*
 * Adds a display mode to the targeted request, and each subclass fixes it. DisplayMode has no name
 * converter, so it is serialized as a number by default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;
using Echo.Messages.Requests.VideoFormatArguments;

namespace Echo.Messages.Requests
{
    public class SetVideoRequest : SetRequest 
    {
        public DisplayMode DisplayMode { get; set; }

        public SetVideoRequest(TargetGroups targetGroup, string target, DisplayMode displayMode)
            :base(targetGroup, target)
        {
            this.DisplayMode = displayMode;
        }
    }

}
