/*
 * Sends a data string over RS-232 to a target device or group. Port is nullable, so a request can
 * leave it unset, and the data string is stored unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages.Requests
{
    public class SendRS232Request
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup { get; set; }
        public string Target { get; set; }
        public int? Port { get; set; }
        public string Data { get; set; }

        public SendRS232Request(TargetGroups targetGroup, string target, int? port, string data_string)
        {
            TargetGroup = targetGroup;
            Target = target;
            Port = port;
            Data = data_string;
        }
    }          
}
