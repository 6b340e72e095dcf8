using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Echo.Messages.Requests
{
    /// <summary>
    /// Start request for a stream on a target or group; nullable fields left null are meant to
    /// leave that setting unchanged.
    /// </summary>
    public class StartRequest
    {
        /// <summary>
        /// Serialized as the enum name rather than its number, so renaming a TargetGroups member
        /// changes the wire format.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup { get; set; }        
        public string Target { get; set; } = null;
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamTypes? Type { get; set; } = null;
        public int? Index { get; set; } = null;

        /// <summary>
        /// null indicates that the multicast address should not be changed
        /// "not_multicast" removes multicast
        /// any valid addr sets the outgoing multicast address
        /// </summary>
        public string MulticastAddress { get; set; }

        public StartRequest(TargetGroups targetGroup, string target, StreamTypes? stream_type, int? index, string multicast_addr)
        {
            TargetGroup = targetGroup;
            Type = stream_type;
            Index = index;
            Target = target;
            MulticastAddress = multicast_addr;
        }
    }

}
