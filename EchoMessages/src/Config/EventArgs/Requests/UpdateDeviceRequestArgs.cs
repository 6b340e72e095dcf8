namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request that a device be updated.
	/// </summary>
	public class UpdateDeviceRequestArgs : RequestArgs
	{
		/// <summary>
		/// Update device request sender
		/// </summary>
		public string Sender { get; set; }

		/// <summary>
		/// Device that needs to be saved to the database
		/// </summary>
		public DeviceObject Device { get; set; }

		/// <summary>
		/// Used to tell if we should save to flash now
		/// </summary>
		public bool WriteNow { get; set; }
	}
}
