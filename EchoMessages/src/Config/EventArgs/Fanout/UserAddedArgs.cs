using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI and UI Control service that a user has been added to the database.
	/// </summary>
	public class UserAddedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for an added user; routing comes from RequestArgs.
		/// </summary>
		public UserAdded Added { get; set; }
	}
}
