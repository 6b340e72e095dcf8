/*
 * Turns values of two audio source enums into readable labels. The extension method checks the
 * runtime enum type and maps each listed member to a fixed label. NONE, members without a case and
 * any other enum type all return an empty string.
 */
using Echo.Messages.Enums;
using System;

namespace Echo.Messages.Enums
{
    public static class EnumExtensions
    {
        public static string GetDisplayName(this Enum enumValue)
        {
            string output = string.Empty;

            // The is test matches only a value whose type is exactly Main, so the cast below
            // cannot fail.
            if (enumValue is Main)
            {
                switch((Main)enumValue)
                {
                    case Main.NONE: output = string.Empty; break;
                    case Main.HDMI_AUDIO: output = "HDMI Audio (Downmix)"; break;
                    case Main.ANALOG_AUDIO: output = "Analog Audio"; break;
                    case Main.I2S_AUDIO_SUBSCRIPTION: output = "I2S Audio"; break;
                    case Main.I2S_AUDIO_LOCAL_LOOP_OUT: output = "I2S audio local loop out"; break;
                }
            }
            else if (enumValue is HDMIAudioSource)
            {
                switch((HDMIAudioSource)enumValue)
                {
                    case HDMIAudioSource.NONE: output = string.Empty; break;
                    case HDMIAudioSource.HDMI_AUDIO_ORIGINAL: output = "HDMI Audio (original audio from video subscription in genlock mode)"; break;
                    case HDMIAudioSource.ANALOG: output = "Analog Audio"; break;
                    case HDMIAudioSource.HDMI_AUDIO_DOWNMIX: output = "HDMI Audio (Stereo Downmix)"; break;
                    case HDMIAudioSource.HDMI_AUDIO_ALL: output = "HDMI (All available Channels)"; break;
                    case HDMIAudioSource.I2S_SUBSCRPITION: output = "I2S Audio subscription"; break;
                    case HDMIAudioSource.I2S_LOOP_OUT: output = "I2S Audio local loop out"; break;
                }
            
            }
            // Callers cannot tell an unmatched value from NONE, since both give the empty string.
            return output;
        }
    }
}
