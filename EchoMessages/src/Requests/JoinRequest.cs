/*
 * Describes a subscription that links a source's stream to a destination device or group. The
 * source side is named by stream type and transmit index, and the destination side by group,
 * subscription type and receive index. It can also carry a video mode request and video format
 * arguments; both are reference types and may be null.
 */
using System;
using Echo.Messages.Requests.VideoFormatArguments;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class JoinRequest
    {
        public string Source { get; set; }

        /// <summary>
        /// Stream types go through a custom converter, while the destination group uses the stock
        /// converter that writes enum names.
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes Type { get; set; }
        public int IndexTX { get; set; }
        public string Destination { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups DestinationGroups { get; set; }
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes SubscriptionType { get; set; }
        public int IndexRX { get; set; }
        public SetVideoRequest SetVideoRequest { get; set; }
        public VideoFormatArg VideoArgs { get; set; }

        public JoinRequest(string source, StreamTypes stream_type, int index_tx, string destination, TargetGroups destination_groups, StreamTypes subscription_type, int index_rx, SetVideoRequest setVideoRequest, VideoFormatArg videoArgs)
        {
            this.Source = source;
            this.Type = stream_type;
            IndexTX = index_tx;
            Destination = destination;
            DestinationGroups = destination_groups;
            SubscriptionType = subscription_type;
            IndexRX = index_rx;
            this.SetVideoRequest = setVideoRequest;
            this.VideoArgs = videoArgs;
        }
    }
}
