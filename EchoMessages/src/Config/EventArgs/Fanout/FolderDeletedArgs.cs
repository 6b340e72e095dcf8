namespace Echo.Messages.Config.EventArgs.Fanout
{
	using Enums;

	/// <summary>
	///     Used to fanout to the UI or other services that a folder has been wiped from the database.
	/// </summary>
	public class FolderDeletedArgs
	{
		/// <summary>
		///     The ID of the folder that was deleted
		/// </summary>
		public string FolderID;

		/// <summary>
		///     Type of entity that was deleted
		/// </summary>
		public EntityTypeEnum EntityType;

		/// <summary>
		///     Folder Deleted event arguments
		/// </summary>
		/// <param name="folderID">The ID of the folder that was deleted</param>
		/// <param name="entityType">Type of entity that was deleted</param>
		public FolderDeletedArgs(string folderID, EntityTypeEnum entityType)
		{
			// Not a RequestArgs, so it carries only the ID, with no routing.
			FolderID = folderID;
			// Entity kind the deleted folder held.
			EntityType = entityType;
		}
	}
}
