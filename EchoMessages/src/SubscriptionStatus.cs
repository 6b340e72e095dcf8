/*
 * Wraps a subscription's StreamState; StringEnumConverter makes it serialize by name, just as
 * StreamStatus does.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class SubscriptionStatus
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamState State { get; set; }

        public SubscriptionStatus(StreamState state)
        {
            State = state;
        }
    }
}
