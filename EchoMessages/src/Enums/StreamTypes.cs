/*
 * Stream kinds from 0x00 to 0x0D without gaps, serialized through TolerantEnumConverter as set by
 * the JsonConverter attribute. NONE, at 0, is the default value.
 */
using Newtonsoft.Json;

namespace Echo.Messages.Enums
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum StreamTypes
    {
        NONE    = 0x00,
        HDMI    = 0x01,
        HDMI_AUDIO = 0x02,
        AUDIO   = 0x03,
        RS232   = 0x04,
        INFRARED = 0x05,
        I2S_AUDIO = 0x06,
	    USB = 0x07,
        NEWTEK_NDI_DIRECT = 0x08,
        NEWTEK_NDI_DISCOVER = 0x09,
        Multiview = 0x0A,
        PIP = 0x0B,
        PIPBackground = 0x0C,
        PipAudio = 0x0D
    }
}
