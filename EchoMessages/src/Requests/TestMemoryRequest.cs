/*
 * Request naming a target group and a target; TargetGroup is written to JSON as its enum name
 * through StringEnumConverter.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class TestMemoryRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup { get; set; }
        public string Target { get; set; } = null;

        public TestMemoryRequest(TargetGroups targetGroup, string target)
        {
            TargetGroup = targetGroup;
            Target = target;
        }
    }
}
