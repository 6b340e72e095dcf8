namespace Echo.Messages.Config.EventArgs.Requests
{
	using Echo.Messages.Enums;

	/// <summary>
	///     Used to request that a transmitter set its order position to the config requests.
	/// </summary>
	public class SetDeviceOrderRequestArgs : RequestArgs
	{
		/// <summary>
		///     Device ID
		/// </summary>
		public string DeviceID;

		/// <summary>
		///     The type of device the order applies to.
		/// </summary>
		public EntityTypeEnum EntityType;


		/// <summary>
		///     Order in which the device should be displayed in the list.
		/// </summary>
		public uint Order;

		/// <summary>
		///     Constructor
		/// </summary>
		/// <param name="deviceID">Device ID</param>
		/// <param name="entityType">The type of device the order applies to.</param>
		/// <param name="order">Order of list</param>
		/// <param name="replyTo"></param>
		/// <param name="correlationID"></param>
		public SetDeviceOrderRequestArgs(string deviceID, EntityTypeEnum entityType, uint order, string replyTo, string correlationID)
		{
			// Device whose position is set.
			DeviceID = deviceID;
			// Entity kind the order applies to.
			EntityType = entityType;
			// Unsigned, so the position cannot be negative.
			Order = order;
			// Reply routing; no auth token is set here.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
