/*
 * Carries an audio format as a sampling frequency and a channel count, both plain integers that
 * this class does not range-check.
 */
namespace Echo.Messages
{
    public class AudioFormatDetails
    {
        public int SamplingFrequency { get; set; }
        public int NumberOfChannels { get; set; }

        public AudioFormatDetails(int sampling_frequency, int number_of_channels)
        {
            SamplingFrequency = sampling_frequency;
            NumberOfChannels = number_of_channels;
        }
    }
}
