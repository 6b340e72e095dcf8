/*
 * Asks to reboot a target device or group. Its public fields are serialized just like properties,
 * and the group kind is written as its enum name.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class RebootRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup;
        public string Target;

        public RebootRequest(TargetGroups targetGroup, string target)
        {
            TargetGroup = targetGroup;
            Target = target;
        }
    }
}
