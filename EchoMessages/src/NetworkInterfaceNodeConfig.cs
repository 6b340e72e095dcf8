/*
 * Configures a network interface node with a host name and its IP settings object.
 */
namespace Echo.Messages
{
	public class NetworkInterfaceNodeConfig
	{
		public NetworkInterfaceNodeConfig(string hostname, NetInterfaceIPConfig ip)
		{
			HostName = hostname;
			IPConfiguration = ip;
		}

		public string HostName { get; set; }

		public NetInterfaceIPConfig IPConfiguration { get; set; }
	}
}
