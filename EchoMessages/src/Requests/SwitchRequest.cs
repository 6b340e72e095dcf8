/*
 * Switch request pairing a source with a stream type and transmit index, and a destination with a
 * subscription type and receive index. Both stream types use TolerantEnumConverter for JSON. The
 * constructor sets those six values and an empty DestinationIPAddress, leaving TargetGroup and
 * Target at their defaults.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Echo.Messages.Requests
{
    public class SwitchRequest
    {
        public string Source { get; set; } = null;

        /// <summary>
        /// The constructor sets neither TargetGroup nor Target, so they stay 0 and null unless
        /// assigned afterwards.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup { get; set; } = 0;
        public string Target { get; set; } = null;
        public string Destination { get; set; } = null;
        public string DestinationIPAddress { get; set; } = null;

        /// <summary>
        /// TolerantEnumConverter is used here instead of StringEnumConverter, so Type can fall back
        /// to NONE when the value does not parse.
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes Type { get; set; } = StreamTypes.NONE;
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes SubscriptionType { get; set; } = StreamTypes.NONE;

        public int IndexTX { get; set; } = 0;
        /// <summary>
        /// The initializers give IndexTX 0 and IndexRX -1, but the constructor overwrites both with
        /// its arguments.
        /// </summary>
        public int IndexRX { get; set; } = -1;

        public SwitchRequest(string source, StreamTypes stream_type, int index_tx, string destination, StreamTypes subscription_type, int index_rx)
        {
            Source = source;
            Type = stream_type;
            IndexTX = index_tx;
            Destination = destination;
            SubscriptionType = subscription_type;
            IndexRX = index_rx;
            // Replaces the null initializer with an empty string.
            DestinationIPAddress = string.Empty;
        }

    }
}
