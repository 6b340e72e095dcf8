namespace Echo.Messages.AutoDiscover
{
#if !MOBILE_CLIENT
	using Newtonsoft.Json;
#endif
	using Enums;

	/// <summary>
	///     Used with the auto discovery feature.
	/// </summary>
	public class DeviceInfo
	{
		/// <summary>
		///     Unique ID of the device.
		/// </summary>
		public string DeviceID;

		/// <summary>
		///     Quick flag to use to test if the device has an icron or not.
		/// </summary>
		public bool HasIcron;

		/// <summary>
		///     The actual hardware Mac Address of the device.
		/// </summary>
		public string MACAddress;

		/// <summary>
		///     The icron hardware mac address
		/// </summary>
		public string IcronMACAddress;

		/// <summary>
		///     The name of the device.
		/// </summary>
		public string Name;

		/// <summary>
		///     The IP address of the device.
		/// </summary>
		public string IP;

		/// <summary>
		///     The current network mode of the device.
		/// </summary>
		public NetworkMode DeviceNetworkMode;

		/// <summary>
		///     The new network mode of the device.
		/// </summary>
		public NetworkMode TargetNetworkMode;

		/// <summary>
		///     Enum to declare whether the entity is a Receiver or Transmitter.
		/// </summary>
		public EntityTypeEnum EntityType;

		/// <summary>
		///     Error message, so trying to track down what's wrong.
		/// </summary>
		public string ErrorMessage;

		/// <summary>
		///     Device Info constructor
		/// </summary>
		public DeviceInfo()
		{
			DeviceID = string.Empty;
			HasIcron = false;
			MACAddress = string.Empty;
			IcronMACAddress = string.Empty;
			Name = string.Empty;
			IP = string.Empty;
			DeviceNetworkMode = NetworkMode.DHCP;
			TargetNetworkMode = NetworkMode.DHCP;
			EntityType = EntityTypeEnum.Receiver;
			ErrorMessage = string.Empty;
		}

		/// <summary>
		///     Constructor
		/// </summary>
		public DeviceInfo(string deviceID, bool hasIcron, string macAddress, string icronMACAddress, string name, string ip, NetworkMode deviceNetworkMode,
						  EntityTypeEnum entityType, string errorMessage)
		{
			DeviceID = deviceID;
			HasIcron = hasIcron;
			MACAddress = macAddress;
			IcronMACAddress = icronMACAddress;
			Name = name;
			IP = ip;
			DeviceNetworkMode = deviceNetworkMode;
			TargetNetworkMode = NetworkMode.DHCP;
			EntityType = entityType;
			ErrorMessage = errorMessage;
		}
	}
}
