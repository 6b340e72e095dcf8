/*
 * Sends infrared data, given as a hex string, to a target device or group. The string is stored as
 * is, with no parsing or validation in this class.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class SendInfraredRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup {get;set;}
        public string Target {get;set;}

        public string HexData { get; set; }

        public SendInfraredRequest(TargetGroups targetGroup, string target, string hexData) 
        {
            TargetGroup = targetGroup;
            Target = target;
            HexData = hexData;
        }
    }
}
