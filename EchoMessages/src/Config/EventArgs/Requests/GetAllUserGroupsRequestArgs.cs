namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Sets only the auth token; reply routing must be set separately if needed.
	/// </summary>
	public class GetAllUserGroupsRequestArgs : RequestArgs
	{
		/// <summary>
		/// Request from the UI to get all the user groups from the database.
		/// </summary>
		/// <param name="encryptedAuthToken">Used in the UI to verify if the user has access to request this data</param>
		public GetAllUserGroupsRequestArgs(string encryptedAuthToken)
		{
			// Leaving routing unset makes ShouldBroadcastToAll true.
			EncryptedAuthToken = encryptedAuthToken;
		}
	}
}
