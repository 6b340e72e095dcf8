/*
 * Wraps a stream's StreamState, which StringEnumConverter makes Json.NET write and read by member
 * name.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class StreamStatus
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamState State { get; set; }

        public StreamStatus(StreamState state)
        {
            State = state;
        }
    }
}
