using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that devices need to be moved to a new folder. Used typically after a user deletes a folder, but wants to save the devices.
	/// </summary>
	public class TransmitterFolderSetArgs
	{
		/// <summary>
		/// Devices moved; the list is stored, not copied.
		/// </summary>
		public List<string> DeviceIDList;
		/// <summary>
		/// Folder they now belong to.
		/// </summary>
		public string FolderID;

		/// <summary>
		/// Not a RequestArgs, so it carries no routing.
		/// </summary>
		public TransmitterFolderSetArgs(List<string> deviceIDList, string folderID)
		{
			// Stored as given.
			DeviceIDList = deviceIDList;
			// Destination folder for all listed devices.
			FolderID = folderID;
		}
	}
}
