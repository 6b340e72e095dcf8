/*
 * Gathers everything about one stream: its type and index, its StreamConfiguration, its
 * StreamStatus and the SourceReference it carries, all assigned in the constructor.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class StreamObject
    {
        /// <summary>
        /// Type is handled by TolerantEnumConverter, not the StringEnumConverter used on the nested
        /// enum fields, so how StreamTypes values are read and written depends on that converter.
        /// </summary>
        [JsonConverter(typeof(TolerantEnumConverter))]
        public StreamTypes Type { get; set; }
        public int Index { get; set; }
        public StreamConfiguration Configuration { get; set; }
        public StreamStatus Status { get; set; }
        public SourceReference Source { get; set; }

        public StreamObject(StreamTypes type, int index, StreamConfiguration configuration,
            StreamStatus status, SourceReference source)
        {
            Type = type;
            Index = index;
            Configuration = configuration;
            Status = status;
            Source = source;
        }
    }
}
