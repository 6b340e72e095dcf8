/*
 * Describes one selectable LED function: an integer value, a description and the matching
 * LedFunction, which serializes as its enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class LedFunctionChoice
	{
		public LedFunctionChoice(int value, string description, LedFunction details)
		{
			Value = value;
			Description = description;
			Details = details;
		}

		/// <summary>
		/// LedFunctionConfig.CurrentChoice matches its own Value against this field.
		/// </summary>
		public int Value { get; set; }

		public string Description { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public LedFunction Details { get; set; }
	}
}
