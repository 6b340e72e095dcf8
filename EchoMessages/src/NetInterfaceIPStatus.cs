/*
 * Reports a network interface's IP address as a string.
 */
namespace Echo.Messages
{
	public class NetInterfaceIPStatus
	{
		public NetInterfaceIPStatus(string address)
		{
			IPAddress = address;
		}

		public string IPAddress { get; set; }
	}
}
