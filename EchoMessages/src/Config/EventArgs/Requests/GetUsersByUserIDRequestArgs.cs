using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request a list of users from the redis multiplexer by user ID.
	/// </summary>
	public class GetUsersByUserIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// Public field set by the constructor only.
		/// </summary>
		public List<string> UserIDList;

		/// <summary>
		/// Routing and token stay unset, so the reply broadcasts unless they are set later.
		/// </summary>
		public GetUsersByUserIDRequestArgs(List<string> userIDList)
		{
			// List is stored, not copied.
			UserIDList = userIDList;
		}
	}
}
