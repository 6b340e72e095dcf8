using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Requests the user groups whose IDs are listed.
	/// </summary>
	public class GetUserGroupsByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of user group IDs to retrieve from the config service.
		/// </summary>
		public List<string> IDs { get; set; }
	}
}
