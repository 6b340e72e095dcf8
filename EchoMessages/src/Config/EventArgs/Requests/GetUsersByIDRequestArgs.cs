using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Requests the users whose IDs are listed.
	/// </summary>
	public class GetUsersByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of user IDs to retrieve from the config service.
		/// </summary>
		public List<string> IDs { get; set; }
	}
}
