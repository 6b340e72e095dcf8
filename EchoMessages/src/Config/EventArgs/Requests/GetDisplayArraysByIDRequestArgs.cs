using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request a display array be queried from the exclusivity redis database.
	/// </summary>
	public class GetDisplayArraysByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of display array IDs to retrieve from the database.
		/// </summary>
		public List<string> ID { get; set; }
	}
}
