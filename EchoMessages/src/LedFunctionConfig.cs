/*
 * Holds a selected LED function value and the list of choices; CurrentChoice finds the selected
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Echo.Messages
{
	public class LedFunctionConfig
	{
		public LedFunctionConfig(int value, List<LedFunctionChoice> choices)
		{
			Value = value;
			Choices = choices;
		}

		public int Value { get; set; }

		public List<LedFunctionChoice> Choices { get; set; }

		[JsonIgnore]
		public LedFunctionChoice CurrentChoice
		{
			get
			{
				if (Choices != null)
				{
					// On duplicate values the first match wins. The result is null when Choices is
					// null or no choice matches.
					return Choices.FirstOrDefault(x => x.Value == Value);
				}

				return null;
			}
		}
	}
}
