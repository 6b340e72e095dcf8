/*
 * Holds a network interface's IP address, subnet mask, gateway and addressing mode. The mode
 * serializes as its enum name, and the constructor takes mode before mask.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Echo.Messages.Enums;

namespace Echo.Messages
{
	public class NetInterfaceIPConfig
	{
		public NetInterfaceIPConfig(string address, NetworkMode mode, string mask, string gateway)
		{
			IPAddress = address;
			Subnet = mask;
			Gateway = gateway;
			Mode = mode;
		}

		public string IPAddress { get; set; }

		public string Subnet { get; set; }

		public string Gateway { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public NetworkMode Mode { get; set; }
	}
}
