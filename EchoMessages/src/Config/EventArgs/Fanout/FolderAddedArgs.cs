namespace Echo.Messages.Config.EventArgs.Fanout
{
	using Config.Fanout;

	/// <summary>
	///     Used to fanout to the UI or other services that a new folder has been added.
	/// </summary>
	public class FolderAddedArgs
	{
		/// <summary>
		///     The newly added folder
		/// </summary>
		public Folder Folder;

		/// <summary>
		///     Folder Added Event args
		/// </summary>
		/// <param name="folder">The newly added folder</param>
		public FolderAddedArgs(Folder folder)
		{
			// Not a RequestArgs, so it carries no routing; the folder reference is stored as
			// given.
			Folder = folder;
		}
	}
}
