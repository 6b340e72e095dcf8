/*
 * Puts a target into multiview with the named layout and video format arguments; the enum type is
 * qualified through Enums because that namespace is not imported.
 */
using Echo.Messages.Requests.VideoFormatArguments;

namespace Echo.Messages.Requests
{
    public class SetMultiviewRequest : SetRequest
    {
        public string LayoutName { get; set; }
        public VideoFormatArg VideoArgs { get; set; }

        public SetMultiviewRequest(Enums.TargetGroups targetGroup, string target, string layoutName, VideoFormatArg videoArgs)
            : base(targetGroup, target)
        {
            this.LayoutName = layoutName;
            this.VideoArgs = videoArgs;
        }
    }
}
