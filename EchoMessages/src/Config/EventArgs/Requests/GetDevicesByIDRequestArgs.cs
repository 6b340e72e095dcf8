using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request devices by their IDs.
	/// </summary>
	public class GetDevicesByIDRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of device IDs to retrieve from the config service.
		/// </summary>
		public List<string> ID { get; set; }
	}
}
