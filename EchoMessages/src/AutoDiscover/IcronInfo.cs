namespace Echo.Messages.AutoDiscover
{
	using Enums;

#if !MOBILE_CLIENT
	using Newtonsoft.Json;
#endif

	public class IcronInfo
	{
		/// <summary>
		///     Unique ID of the device
		/// </summary>
		public string DeviceID;

		/// <summary>
		///     Display the network mode the icron is using
		/// </summary>
		public NetworkMode NetworkMode;

		/// <summary>
		///     Display the IP address of the icron
		/// </summary>
		public string IP;

		/// <summary>
		///     Display the subnet of the icron
		/// </summary>
		public string Subnet;

		/// <summary>
		///     Display the gateway of the icron
		/// </summary>
		public string Gateway;

		public IcronInfo()
		{
			DeviceID = string.Empty;
			NetworkMode = NetworkMode.DHCP;
			IP = string.Empty;
			Subnet = string.Empty;
			Gateway = string.Empty;
		}

		public IcronInfo(string ixtaRioMACAddress, NetworkMode icronNetworkMode, string icronIP, string icronSubnet, string icronGateway)
		{
			DeviceID = ixtaRioMACAddress;
			NetworkMode = icronNetworkMode;
			IP = icronIP;
			Subnet = icronSubnet;
			Gateway = icronGateway;
		}
	}
}
