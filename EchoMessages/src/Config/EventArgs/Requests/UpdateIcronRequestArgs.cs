using Echo.Messages.Config;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request that an icron be updated.
	/// </summary>
	public class UpdateIcronRequestArgs : RequestArgs
	{
		/// <summary>
		/// Device ID to update the contained icron. This is necessary because the icron is not a stand alone object in this system.
		/// </summary>
		public string DeviceID { get; set; }

		/// <summary>
		/// Icron to update with the data blob
		/// </summary>
		public IcronObject Icron { get; set; }
	}
}
