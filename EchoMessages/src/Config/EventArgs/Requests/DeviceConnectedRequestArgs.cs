namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request the config service automatically add a device since the system did not auto discover the device in time before the device attempted to connect.
	/// </summary>
	public class DeviceConnectedRequestArgs
	{
		/// <summary>
		/// Not derived from RequestArgs, so routing and auth are plain fields here.
		/// </summary>
		public string EncryptedAuthToken;
	
		/// <summary>
		/// Device to add on connect; passed through as given.
		/// </summary>
		public DeviceObject Device;
	
		/// <summary>
		/// Reply destination; null or empty along with CorrelationID means no directed reply.
		/// </summary>
		public string ReplyTo;

		/// <summary>
		/// Lets the requester match the reply to this request.
		/// </summary>
		public string CorrelationID;

		/// <summary>
		/// All four fields are set from the arguments with no checks.
		/// </summary>
		public DeviceConnectedRequestArgs(string encryptedAuthToken, DeviceObject device, string replyTo, string correlationID)
		{
			// Null tokens are stored as given.
			EncryptedAuthToken = encryptedAuthToken;
			// Device reference is stored, not copied.
			Device = device;
			// Sets reply routing.
			ReplyTo = replyTo;
			// Sets the correlation ID.
			CorrelationID = correlationID;
		}
	}
}
