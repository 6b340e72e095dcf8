/*
 * Sets one key-value property, both strings, on a target device or group; the target fields and
 * equality come from SetRequest.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages.Requests
{
    public class SetPropertyRequest : SetRequest
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public SetPropertyRequest(TargetGroups targetGroup, string target, string key, string value)
         : base(targetGroup, target)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
