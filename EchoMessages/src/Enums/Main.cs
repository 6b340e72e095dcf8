/*
 * Shares codes 0, 2, 3, 8 and 9 with HDMIAudioSource by number.
 */
namespace Echo.Messages.Enums
{
    public enum Main
    {
        NONE = 0,
        HDMI_AUDIO = 2,
        ANALOG_AUDIO = 3,
        I2S_AUDIO_SUBSCRIPTION = 8,
        I2S_AUDIO_LOCAL_LOOP_OUT = 9
    }
}
