/*
 * Reports a network interface node's MAC address and its IP status object.
 */
namespace Echo.Messages
{
	public class NetworkInterfaceNodeStatus
	{
		public NetworkInterfaceNodeStatus(string mac_address, NetInterfaceIPStatus ip)
		{
			MacAddress = mac_address;
			IP = ip;
		}

		public string MacAddress { get; set; }

		public NetInterfaceIPStatus IP { get; set; }
	}
}
