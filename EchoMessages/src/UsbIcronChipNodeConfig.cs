/*
 * Configures a USB chip node with an ExtenderType, which StringEnumConverter serializes by member
 * name rather than by number.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class UsbIcronChipNodeConfig
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ExtenderType Extender { get; set; }

        public UsbIcronChipNodeConfig(ExtenderType extender_type)
        {
            Extender = extender_type;
        }
    }
}
