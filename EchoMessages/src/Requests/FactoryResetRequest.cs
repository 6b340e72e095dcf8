/*
 * Asks for a factory reset of a target device or device group; the group kind is serialized as its
 * enum name rather than as a number.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class FactoryResetRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup {get;set;}
        public string Target {get;set;}

        public FactoryResetRequest(TargetGroups targetGroup, string target)
        {
            TargetGroup = targetGroup;
            Target = target;
        }
    }
}
