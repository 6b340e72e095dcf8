using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request layouts be deleted.
	/// </summary>
	public class DeleteLayoutsByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of layout IDs that need to be deleted from the database.
		/// </summary>
		public List<string> ID { get; set; }
	}
}
