using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a new display array has been added to the database.
	/// </summary>
	public class DisplayArrayAddedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for an added display array; routing comes from RequestArgs.
		/// </summary>
		public DisplayArrayAdded Added { get; set; }
	}
}
