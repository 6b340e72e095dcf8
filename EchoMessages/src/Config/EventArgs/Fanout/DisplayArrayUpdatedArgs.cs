using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a display array has been updated to the database.
	/// </summary>
	public class DisplayArrayUpdatedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for an updated display array; routing comes from RequestArgs.
		/// </summary>
		public DisplayArrayUpdated Updated { get; set; }
	}
}
