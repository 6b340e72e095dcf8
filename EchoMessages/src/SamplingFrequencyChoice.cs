/*
 * Describes one selectable sampling frequency as an integer value and a description, plus an
 * object-typed Undefined slot that the constructor stores as given.
 */
namespace Echo.Messages
{
    public class SamplingFrequencyChoice
    {
        public int Value { get; set; }
        public string Description { get; set; }
        public object Undefined { get; set; }

        public SamplingFrequencyChoice(int value, string description, object undefined)
        {
            Value = value;
            Description = description;
            Undefined = undefined;
        }
    }
}
