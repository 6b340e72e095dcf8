using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a device has been wiped from the database.
	/// </summary>
	public class DeviceDeletedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload; routing comes from RequestArgs.
		/// </summary>
		public DeviceDeleted Deleted { get; set; }
	}
}
