/*
 * LED behaviours with explicit codes from 0x00 to 0x08. UNKNOWN, at 0, is what
 * default(LedFunction) yields.
 */
namespace Echo.Messages.Enums
{
    public enum LedFunction
    {
        UNKNOWN         = 0x00,
        BLINK           = 0x01,
        POWER           = 0x02,
        VIDEO_STABLE    = 0x03,
        NETWORK_TX      = 0x04,
        NETWORK_RX      = 0x05,
        ALWAYS_ON       = 0x06,
        ALWAYS_OFF      = 0x07,
        DEFAULT         = 0x08
    }
}
