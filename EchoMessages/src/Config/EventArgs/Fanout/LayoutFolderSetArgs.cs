using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	/// <summary>
	/// Used to fanout to the UI or other services that layouts need to be moved to a new folder.
	/// </summary>
	public class LayoutFolderSetArgs
	{
		/// <summary>
		/// Layouts moved; the list is stored, not copied.
		/// </summary>
		public List<string> LayoutIDList;
		/// <summary>
		/// Folder they now belong to.
		/// </summary>
		public string FolderID;

		/// <summary>
		/// Not a RequestArgs, so it carries no routing.
		/// </summary>
		public LayoutFolderSetArgs(List<string> layoutIDList, string folderID)
		{
			// List is stored as given.
			LayoutIDList = layoutIDList;
			// Destination folder for all listed layouts.
			FolderID = folderID;
		}
	}
}
