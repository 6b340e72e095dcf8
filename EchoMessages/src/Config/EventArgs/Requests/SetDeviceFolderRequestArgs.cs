using System.Collections.Generic;
using Echo.Messages.Enums;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	///     Used to request that devices be moved to a folder.
	/// </summary>
	public class SetDeviceFolderRequestArgs : RequestArgs
	{
		/// <summary>
		///     List of Device IDs to move
		/// </summary>
		public List<string> DeviceIDList;

		/// <summary>
		///     The type of device the folder applies to.
		/// </summary>
		public EntityTypeEnum EntityType;


		/// <summary>
		///     ID of the folder the devices are being moved to
		/// </summary>
		public string FolderID;

		/// <summary>
		///     Constructor
		/// </summary>
		/// <param name="deviceIDList">List of Device IDs to move</param>
		/// <param name="entityType">The type of device the folder applies to.</param>
		/// <param name="folderID">ID of the folder the devices are being moved to</param>
		/// <param name="replyTo"></param>
		/// <param name="correlationID"></param>
		public SetDeviceFolderRequestArgs(List<string> deviceIDList, EntityTypeEnum entityType, string folderID, string replyTo, string correlationID)
		{
			// Device list is stored, not copied.
			DeviceIDList = deviceIDList;
			// Entity kind the target folder applies to.
			EntityType = entityType;
			// Destination folder for every listed device.
			FolderID = folderID;
			// Reply routing; no auth token is set here.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
