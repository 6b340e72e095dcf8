using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request to prepare the list of devices provided for a firmware update.
	/// </summary>
	public class PrepareSystemFirmwareRequestArgs : RequestArgs
	{
		/// <summary>
		/// Version of the firmware file.
		/// </summary>
		public string Version;

		/// <summary>
		/// List of devices requested to get updated.
		/// </summary>
		public List<string> DeviceIDList;

		/// <summary>
		/// Constructor to initialize event args for the list of devices to check if they need a firmware update.
		/// </summary>
		/// <param name="version"></param>
		/// <param name="deviceIDList"></param>
		/// <param name="replyTo">Who to reply to</param>
		/// <param name="correlationID">Lets services correlate the request.</param>
		public PrepareSystemFirmwareRequestArgs(string version, List<string> deviceIDList, string replyTo, string correlationID)
		{
			// Firmware version the devices are prepared for.
			Version = version;
			// Device list is stored, not copied.
			DeviceIDList = deviceIDList;
			// Reply routing.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}

	}
}
