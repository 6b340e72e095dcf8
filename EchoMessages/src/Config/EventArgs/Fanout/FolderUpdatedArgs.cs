namespace Echo.Messages.Config.EventArgs.Fanout
{
	using Config.Fanout;

	/// <summary>
	///     Used to fanout to the UI or other services that a folder has been updated to the database.
	/// </summary>
	public class FolderUpdatedArgs
	{
		/// <summary>
		///     The newly updated folder
		/// </summary>
		public Folder Folder;

		/// <summary>
		///     Folder updated event arguments
		/// </summary>
		/// <param name="folder">The newly updated folder</param>
		public FolderUpdatedArgs(Folder folder)
		{
			// Not a RequestArgs, so it carries no routing; the folder reference is stored as
			// given.
			Folder = folder;
		}
	}
}
