namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	///     Event args for folder update request
	/// </summary>
	public class FolderUpdateRequestArgs : RequestArgs
	{
		/// <summary>
		///     Folder to update
		/// </summary>
		public Folder Folder;

		/// <summary>
		///     Event args for folder update request
		/// </summary>
		/// <param name="folder">Folder to update</param>
		/// <param name="replyTo"></param>
		/// <param name="correlationID"></param>
		public FolderUpdateRequestArgs(Folder folder, string replyTo, string correlationID)
		{
			// Folder reference is stored as given.
			Folder = folder;
			// Routing only; EncryptedAuthToken is left unset by this constructor.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
