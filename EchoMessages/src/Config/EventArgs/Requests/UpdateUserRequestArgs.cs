namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Carries a user to update.
	/// </summary>
	public class UpdateUserRequestArgs : RequestArgs
	{
		/// <summary>
		/// User to update
		/// </summary>
		public UserObject User { get; set; }
	}
}
