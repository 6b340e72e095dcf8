namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Password change request; both passwords travel as plain text in this object, so do not log
	/// it.
	/// </summary>
	public class ChangeUserPasswordRequestArgs : RequestArgs
	{
		/// <summary>
		/// User password old password
		/// </summary>
		public string OldPlainTextPassword { get; set; }

		/// <summary>
		/// User password new password
		/// </summary>
		public string NewPlainTextPassword { get; set; }

		/// <summary>
		/// User ID
		/// </summary>
		public string UserID { get; set; }
	}
}
