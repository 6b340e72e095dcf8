/*
 * Configures an LED node through a single LED function setting.
 */
namespace Echo.Messages
{
	public class LedNodeConfig
	{
		public LedNodeConfig(LedFunctionConfig function)
		{
			Function = function;
		}

		public LedFunctionConfig Function { get; set; }
	}
}
