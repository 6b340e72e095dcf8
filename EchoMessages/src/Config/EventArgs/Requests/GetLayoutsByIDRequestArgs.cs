using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request layouts by their IDs.
	/// </summary>
	public class GetLayoutsByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of layout IDs to retrieve from the config service.
		/// </summary>
		public List<string> ID { get; set; }
	}
}
