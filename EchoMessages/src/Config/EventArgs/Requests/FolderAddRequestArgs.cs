namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	///     Event args for folder add request
	/// </summary>
	public class FolderAddRequestArgs : RequestArgs
	{
		/// <summary>
		///     Folder added
		/// </summary>
		public Folder Folder;

		/// <summary>
		///     Event args for folder add request
		/// </summary>
		/// <param name="folder">Folder added</param>
		/// <param name="replyTo"></param>
		/// <param name="correlationID"></param>
		public FolderAddRequestArgs(Folder folder, string replyTo, string correlationID)
		{
			// Folder reference is stored as given.
			Folder = folder;
			// Routing only; EncryptedAuthToken is left unset by this constructor.
			ReplyTo = replyTo;
			// With ReplyTo, decides whether ShouldBroadcastToAll is true.
			CorrelationID = correlationID;
		}
	}
}
