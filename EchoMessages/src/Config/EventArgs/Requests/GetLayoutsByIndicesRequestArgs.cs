using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request layouts by their indices.
	/// </summary>
	public class GetLayoutsByIndicesRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of layout indices to retrieve from the config service.
		/// </summary>
		public List<uint> IndexList;

		/// <summary>
		/// All routing and auth fields are set here, unlike the ID-based layout request.
		/// </summary>
		public GetLayoutsByIndicesRequestArgs(List<uint> indexList, string encryptedAuthToken, string replyTo, string correlationID)
		{
			// Index list is stored, not copied.
			IndexList = indexList;
			// Auth token for the access check.
			EncryptedAuthToken = encryptedAuthToken;
			// Reply routing.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
