/*
 * Reports a GPIO node's StatVal integer as its status.
 */
namespace Echo.Messages
{
	public class GpioNodeStatus
	{
		public GpioNodeStatus(int stat_val)
		{
			StatVal = stat_val;
		}

		public int StatVal { get; set; }
	}
}
