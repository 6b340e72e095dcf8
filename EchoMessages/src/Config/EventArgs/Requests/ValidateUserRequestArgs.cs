namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Event args to request a user validation
	/// </summary>
	public class ValidateUserRequestArgs : RequestArgs
	{
		/// <summary>
		/// User's ID
		/// </summary>
		public string UserID { get; set; }

		/// <summary>
		/// User's plain text password
		/// </summary>
		public string PlainTextPassword { get; set; }
	}
}
