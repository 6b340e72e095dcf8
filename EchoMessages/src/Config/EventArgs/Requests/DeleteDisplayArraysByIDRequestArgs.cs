using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request a display array be deleted in the exclusivity redis database.
	/// </summary>
	public class DeleteDisplayArraysByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List display array ID's that should be deleted from the database.
		/// </summary>
		public List<string> ID { get; set; }
		/// <summary>
		/// Used to tell if client is only clearing display array layout
		/// </summary>
		public bool SystemGenerated { get; set; }
	}
}
