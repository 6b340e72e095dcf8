/*
 * Pairs the current sampling frequency value with the list of SamplingFrequencyChoice entries,
 * keeping the caller's list reference rather than a copy.
 */
using System.Collections.Generic;

namespace Echo.Messages
{
    public class SamplingFrequencyConfig
    {
        public int Value { get; set; }
        public List<SamplingFrequencyChoice> Choices { get; set; }

        public SamplingFrequencyConfig(int value, List<SamplingFrequencyChoice> choices)
        {
            Value = value;
            Choices = choices;
        }
    }
}
