/*
 * Codes for node kinds, running from 0x00 to 0x19 without gaps. The JsonConverter attribute makes
 * Json.NET use TolerantEnumConverter whenever a NodeType is read or written, instead of its
 * default enum handling.
 */
using Newtonsoft.Json;

namespace Echo.Messages.Enums
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum NodeType
    {
        ANALOG_AUDIO_INPUT = 0x00,
        ANALOG_AUDIO_INPUT_OUTPUT = 0x01,
        BUTTON = 0x02,
        ANALOG_AUDIO_OUTPUT = 0x03,
        FRAME_BUFFER = 0x04,
        FRAME_RATE_CONVERTER = 0x05,
        GPIO = 0x06,
        HDMI_DECODER = 0x07,
        HDMI_ENCODER = 0x08,
        HDMI_MONITOR = 0x09,
        INFRARED_DECODER = 0x0A,
        INFRARED_ENCODER = 0x0B,
        LED = 0x0C,
        NETWORK_INTERFACE = 0x0D,
        NETWORK_SWITCH = 0x0E,
        SCALER = 0x0F,
        UART = 0x10,
        VIDEO_INPUT = 0x11,
        USB_ICRON_CHIP_LOCAL = 0x12,
        USB_ICRON_CHIP_REMOTE = 0x13,
        I2S_AUDIO_INPUT = 0x14,
        I2S_AUDIO_OUTPUT = 0x15,
        VIDEO_COMPRESSOR = 0x16,
        COLOR_GENERATOR = 0x17,
	/// <summary>
	/// CEC and NULL_SOURCE close the range at 0x18 and 0x19.
	/// </summary>
	CEC = 0x18,
	NULL_SOURCE = 0x19
    }
}
