using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI and UI Control service that a user has been deleted from the database.
	/// </summary>
	public class UserDeletedArgs : RequestArgs
	{
		/// <summary>
		/// Notice payload for a deleted user; routing comes from RequestArgs.
		/// </summary>
		public UserDeleted Deleted { get; set; }
	}
}
