/*
 * Audio source codes with gaps: 1, 4 and 5 have no member.
 */
namespace Echo.Messages.Enums
{
    public enum HDMIAudioSource : int
    {
        NONE = 0,
        HDMI_AUDIO_ORIGINAL = 2,
        ANALOG = 3,
        HDMI_AUDIO_DOWNMIX = 6,
        HDMI_AUDIO_ALL = 7,
        I2S_SUBSCRPITION = 8,
        I2S_LOOP_OUT = 9
    }
}
