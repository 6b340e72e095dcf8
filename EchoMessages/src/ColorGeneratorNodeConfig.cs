/*
 * Holds a color generator node's settings: an enable flag and the color as a string, whose format
 * this class does not check.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class ColorGeneratorNodeConfig
    {
        /// <summary>
        /// Enable
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Color 
        /// </summary>
        public string Color { get; set; }

        public ColorGeneratorNodeConfig(bool enable , string color)
        {
            Enable = enable;
            Color = color;
        }
    }
}
