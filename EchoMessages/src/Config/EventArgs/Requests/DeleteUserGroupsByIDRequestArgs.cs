using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Requests deletion of the user groups whose IDs are listed.
	/// </summary>
	public class DeleteUserGroupsByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of user group IDs to delete
		/// </summary>
		public List<string> IDs { get; set; }
	}
}
