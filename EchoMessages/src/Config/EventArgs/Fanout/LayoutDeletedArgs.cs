using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a layout has been wiped from the database.
	/// </summary>
	public class LayoutDeletedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for a deleted layout; routing comes from RequestArgs.
		/// </summary>
		public LayoutDeleted Deleted { get; set; }
	}
}
