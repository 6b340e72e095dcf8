/*
 * Holds the direction setting of an analog audio input/output node, set through the constructor.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Echo.Messages
{
    public class AnalogAudioInputOutputNodeConfig
    {
        /// <summary>
        /// The converter makes Json.NET write Direction as its enum name instead of its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Echo.Messages.Enums.Direction Direction { get; set; }

        public AnalogAudioInputOutputNodeConfig(Echo.Messages.Enums.Direction direction)
        {
            Direction = direction;
        }
    }
}
