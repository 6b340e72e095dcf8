namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	///     Event args for folder get all request
	/// </summary>
	public class FolderGetAllRequestArgs : RequestArgs
	{
		/// <summary>
		///     Constructor
		/// </summary>
		/// <param name="replyTo"></param>
		/// <param name="correlationID"></param>
		public FolderGetAllRequestArgs(string replyTo, string correlationID)
		{
			// No auth token is set; only routing is filled in.
			ReplyTo = replyTo;
			// Empty values together with an empty ReplyTo make the reply broadcast.
			CorrelationID = correlationID;
		}
	}
}
