namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to notify the config service that it is time to sync all devices. If fanout is true, then the DisplayArrayLayoutUpdatedWithData will also be sent.
	/// </summary>
	public class SyncDevicesRequestArgs : RequestArgs
	{
		/// <summary>
		/// Used to notify the config service that it is time to sync all devices. If fanout is true, then the DisplayArrayLayoutUpdatedWithData will also be sent.
		/// </summary>
		public bool Fanout;

		/// <summary>
		/// Used to notify the config service that it is time to sync all devices. If fanout is true, then the DisplayArrayLayoutUpdatedWithData will also be sent.
		/// </summary>
		/// <param name="fanout">Used to tell whether or not to fanout to all services</param>
		public SyncDevicesRequestArgs(bool fanout)
		{
			// When true, the sync also fans out the display array layout update.
			Fanout = fanout;
		}
	}
}
