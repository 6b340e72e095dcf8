using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that a new layout has been added to the database.
	/// </summary>
	public class LayoutAddedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for an added layout; routing comes from RequestArgs.
		/// </summary>
		public LayoutAdded Added { get; set; }
	}
}
