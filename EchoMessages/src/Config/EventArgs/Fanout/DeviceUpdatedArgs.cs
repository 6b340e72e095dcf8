using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a new device has been updated to the database.
	/// </summary>
	public class DeviceUpdatedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload; routing comes from RequestArgs.
		/// </summary>
		public DeviceUpdated Updated { get; set; }
	}
}
