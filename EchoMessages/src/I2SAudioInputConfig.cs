/*
 * Configures an I2S audio input with a sampling frequency and a channel count. Each is given as
 * its own config type and stored as passed.
 */
namespace Echo.Messages
{
	public class I2SAudioInputConfig
	{
		public I2SAudioInputConfig(SamplingFrequencyConfig sampling_frequency, ChannelsNumberConfig number_of_channels)
		{
			SamplingFrequency = sampling_frequency;
			NumberOfChannels = number_of_channels;
		}

		public SamplingFrequencyConfig SamplingFrequency { get; set; }

		public ChannelsNumberConfig NumberOfChannels { get; set; }
	}
}
