/*
 * Models a button node's action setting. ButtonActionConfig stores the selected integer Value and
 * a list of ButtonActionChoice options, each pairing a value with a description and an action
 * enum. CurrentChoice resolves the selection by matching Value against the choices.
 * ButtonNodeConfig wraps the action config.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace Echo.Messages
{
    public class ButtonActionChoice
    {
        public int Value { get; set; }
        public string Description { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public Echo.Messages.Enums.ButtonAction Detail { get; set; }

        public ButtonActionChoice(int value, string description, Echo.Messages.Enums.ButtonAction details)
        {
            Value = value;
            Description = description;
            Detail = details;
        }
    }

    public class ButtonActionConfig
    {
        public int Value { get; set; }
        public ButtonActionChoice[] Choices { get; set; }

        public ButtonActionConfig(int value, ButtonActionChoice[] choices)
        {
            Value = value;
            Choices = choices;
        }

        /// <summary>
        /// Computed from Value and Choices, so JSON leaves it out. Returns null when Choices is
        /// null or no choice matches, and the first match when several choices share the value.
        /// </summary>
        [JsonIgnore]
        public ButtonActionChoice CurrentChoice
        {
            get
            {
                if (Choices != null)
                    return Choices.FirstOrDefault(x => x.Value == Value);
                return null;
            }
        }
    }

    public class ButtonNodeConfig
    {
        public ButtonActionConfig Action { get; set; }

        public ButtonNodeConfig(ButtonActionConfig action)
        {
            Action = action;
        }
    }
}
