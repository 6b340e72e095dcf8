using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	/// <summary>
	/// Used to request that layouts be moved to a folder.
	/// </summary>
	public class SetLayoutFolderRequestArgs : RequestArgs
	{
		/// <summary>
		/// List of Layout IDs to move
		/// </summary>
		public List<string> LayoutIDList;

		/// <summary>
		/// ID of the folder the layouts are being moved to
		/// </summary>
		public string FolderID;

		/// <summary>
		/// Moves the listed layouts to one folder; no auth token is set.
		/// </summary>
		public SetLayoutFolderRequestArgs(List<string> layoutIDList, string folderID, string replyTo, string correlationID)
		{
			// List is stored, not copied.
			LayoutIDList = layoutIDList;
			// Destination folder for all listed layouts.
			FolderID = folderID;
			// Reply routing.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
