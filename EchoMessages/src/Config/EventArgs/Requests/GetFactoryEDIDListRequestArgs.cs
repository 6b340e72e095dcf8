namespace Echo.Messages.Config.EventArgs.Requests
{

	/// <summary>
	/// Used to request the list of factory EDIDs.
	/// </summary>
	public class GetFactoryEDIDListRequestArgs : RequestArgs
	{
		/// <summary>
		/// Sets only the auth token, so ShouldBroadcastToAll is true unless routing is set.
		/// </summary>
		public GetFactoryEDIDListRequestArgs(string encryptedAuthToken)
		{
			// Stored as given.
			EncryptedAuthToken = encryptedAuthToken;
		}
	}
}
