using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Requests deletion of the users whose IDs are listed.
	/// </summary>
	public class DeleteUsersByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of user IDs to delete
		/// </summary>
		public List<string> IDs { get; set; }
	}
}
