using System;

namespace Echo.Messages.Config.EventArgs
{
	/// <summary>
	/// Base for config event args: carries the auth token plus routing data, a correlation ID and a
	/// reply-to destination, that a reply is addressed by.
	/// </summary>
	public class RequestArgs : System.EventArgs
	{
		/// <summary>
		/// Authentication token to verify that access should be granted.
		/// </summary>
		public string EncryptedAuthToken { get; set; }

		/// <summary>
		/// Unique identifier for the response.
		/// </summary>
		public string CorrelationID { get; set; }

		/// <summary>
		/// Gets or sets the destination.
		/// </summary>
		/// <value>
		/// The reply to.
		/// </value>
		public string ReplyTo { get; set; }

		/// <summary>
		/// True when neither a correlation ID nor a reply-to destination is set.
		/// </summary>
		public bool ShouldBroadcastToAll
		{
			// Both must be null or empty; setting either one makes this false, so a reply goes to
			// that requester instead of everyone.
			get { return (string.IsNullOrEmpty(CorrelationID) && string.IsNullOrEmpty(ReplyTo)); }
		}
	}
}
