namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Carries a user group to update.
	/// </summary>
	public class UpdateUserGroupRequestArgs : RequestArgs
	{
		/// <summary>
		/// User group to update
		/// </summary>
		public UserGroupObject UserGroup { get; set; }
	}
}
