namespace Echo.Messages.Config.EventArgs.Requests
{
	using Config.Requests;

	/// <summary>
	/// Used to request a device add a config fanout to the redis multiplexer.
	/// </summary>
	public class CreateDeviceRequestArgs : RequestArgs
	{
		/// <summary>
		/// Key/Value pair of all the settings we need to create a new device. Device being either a transmitter or receiver.
		/// </summary>
		public CreateDeviceRequest CreateDeviceRequest { get; set; }
	}
}
