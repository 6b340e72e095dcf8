namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request the latest firmware file from the config service.
	/// </summary>
	public class GetSystemFirmwareRequestArgs : RequestArgs
	{
		/// <summary>
		/// Constructor to initialize event args to request the latest firmware file.
		/// </summary>
		/// <param name="replyTo">Who to reply to</param>
		/// <param name="correlationID">Lets services correlate the request.</param>
		public GetSystemFirmwareRequestArgs(string replyTo, string correlationID)
		{
			// No auth token is set for firmware requests.
			ReplyTo = replyTo;
			// Lets services correlate the request with its reply.
			CorrelationID = correlationID;
		}
	}
}
