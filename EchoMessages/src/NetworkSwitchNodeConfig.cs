/*
 * Configures a network switch node with one gigabit port enable flag.
 */
namespace Echo.Messages
{
	public class NetworkSwitchNodeConfig
	{
		public NetworkSwitchNodeConfig(bool gigabit_port_1_enable)
		{
			IsGigPortEnabled = gigabit_port_1_enable;
		}

		public bool IsGigPortEnabled { get; set; }
	}
}
