/*
 * Describes one subscription by stream type, index, configuration and status, the same shape as
 * StreamObject but without a source reference.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class SubscriptionObject
    {
        /// <summary>
        /// As in StreamObject, Type goes through TolerantEnumConverter, while the State nested in
        /// Status uses StringEnumConverter.
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes Type { get; set; }
        public int Index { get; set; }
        public SubscriptionConfiguration Configuration { get; set; }
        public SubscriptionStatus Status { get; set; }

        public SubscriptionObject(StreamTypes type, int index, SubscriptionConfiguration configuration,
            SubscriptionStatus status)
        {
            Type = type;
            Index = index;
            Configuration = configuration;
            Status = status;
        }
    }
}
