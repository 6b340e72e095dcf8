/*
 * Describes a channel-count setting as a selected integer Value plus a list of
 * ChannelsNumberChoice options, each with a value, a description and an untyped Undefined field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages
{
    public class ChannelsNumberChoice
    {
        public int Value { get; set; }
        public string Description { get; set; }
        public object Undefined { get; set; }

        public ChannelsNumberChoice(int value, string description, object undefined)
        {
            Value = value;
            Description = description;
            Undefined = undefined;
        }
    }

    public class ChannelsNumberConfig
    {
        public int Value { get; set; }
        /// <summary>
        /// Nothing here links Value to an entry in Choices; a caller must find the matching choice
        /// itself.
        /// </summary>
        public List<ChannelsNumberChoice> Choices { get; set; }

        public ChannelsNumberConfig(int value, List<ChannelsNumberChoice> choices)
        {
            Value = value;
            Choices = choices;
        }
    }
}
