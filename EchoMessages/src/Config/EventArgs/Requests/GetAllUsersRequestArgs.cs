namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Sets only the auth token; reply routing stays unset.
	/// </summary>
	public class GetAllUsersRequestArgs : RequestArgs
	{
		/// <summary>
		/// Request from the UI to get all the users from the database.
		/// </summary>
		/// <param name="encryptedAuthToken">Used in the UI to verify if the user has access to request this data</param>
		public GetAllUsersRequestArgs(string encryptedAuthToken)
		{
			// Without routing, ShouldBroadcastToAll is true.
			EncryptedAuthToken = encryptedAuthToken;
		}
	}
}
