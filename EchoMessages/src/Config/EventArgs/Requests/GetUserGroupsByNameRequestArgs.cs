using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Requests the user groups whose names are listed.
	/// </summary>
	public class GetUserGroupsByNameRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of user group names to retrieve from the config service.
		/// </summary>
		public List<string> UserGroupNames { get; set; }
	}
}
