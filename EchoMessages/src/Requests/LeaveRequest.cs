/*
 * Ends a subscription at a destination device or group, named by subscription type and index. Its
 * fields mirror the destination half of JoinRequest and use the same converters on the group and
 * the stream type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Echo.Messages.Enums;

namespace Echo.Messages.Requests
{
    public class LeaveRequest
    {
        public string Destination { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups DestinationGroup { get; set; }
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes SubscriptionType { get; set; }
        public int Index { get; set; }

        public LeaveRequest(string destination, TargetGroups destinationGroup, StreamTypes subscriptionType, int index)
        {
            this.Destination = destination;
            this.DestinationGroup = destinationGroup;
            this.SubscriptionType = subscriptionType;
            this.Index = index;
        }
    }
}
