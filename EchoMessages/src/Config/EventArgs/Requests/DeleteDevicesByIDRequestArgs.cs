using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request devices be deleted.
	/// </summary>
	public class DeleteDevicesByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of device IDs (MAC Address) that need to be deleted from the dashboard.
		/// </summary>
		public List<string> ID { get; set; }
	}
}
