using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that the icrons in the device has been updated to the database.
	/// </summary>
	public class IcronUpdatedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for updated icrons; routing comes from RequestArgs.
		/// </summary>
		public IcronUpdated IcronUpdated { get; set; }
	}
}
