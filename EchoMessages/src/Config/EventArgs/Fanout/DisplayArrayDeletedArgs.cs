using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a display array has been wiped from the database.
	/// </summary>
	public class DisplayArrayDeletedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for a deleted display array; routing comes from RequestArgs.
		/// </summary>
		public DisplayArrayDeleted Deleted { get; set; }
	}
}
