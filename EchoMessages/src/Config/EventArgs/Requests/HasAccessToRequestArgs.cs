using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request if they have access to devices
	/// </summary>
	public class HasAccessToRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of device IDs to query access
		/// </summary>
		public List<string> DeviceIDs { get; set; }
	}
}
