/*
 * Holds a GPIO node's Tristate and CfgVal integers, stored unchanged.
 */
namespace Echo.Messages
{
	public class GpioNodeConfig
	{
		public GpioNodeConfig(int tristate, int cfg_val)
		{
			Tristate = tristate;
			CfgVal = cfg_val;
		}

		public int Tristate { get; set; }

		public int CfgVal { get; set; }
	}
}
