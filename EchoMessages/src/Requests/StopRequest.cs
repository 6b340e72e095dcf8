/*
 * Stop request naming a target group, an optional target, an optional stream type and index, and a
 * Free flag. TargetGroup and Type are written to JSON as enum names through StringEnumConverter,
 * and a null Type stays null. Free is false when the constructor argument is omitted.
 */
using System;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class StopRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup { get; set; }
        public string Target { get; set; } = null;
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamTypes? Type { get; set; } = null;
        public int? Index { get; set; } = null;
        public bool Free { get; set; } = false;

        public StopRequest(TargetGroups targetGroup, string target, StreamTypes? stream_type, int? index, bool free = false)
        {
            TargetGroup = targetGroup;
            Type = stream_type;
            Index = index;
            Target = target;
            Free = free;
        }
    }
}
