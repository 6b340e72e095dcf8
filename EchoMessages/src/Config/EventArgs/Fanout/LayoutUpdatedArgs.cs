using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a new layout has been updated to the database.
	/// </summary>
	public class LayoutUpdatedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for an updated layout; routing comes from RequestArgs.
		/// </summary>
		public LayoutUpdated Updated { get; set; }
	}
}
