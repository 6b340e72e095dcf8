namespace Echo.Messages.Config.EventArgs.Requests
{
	using Echo.Messages.Enums;

	/// <summary>
	///     Used to notify the config service that a folder is being sorted and to by default update them in the database.
	/// </summary>
	public class SortEntityRequestArgs : RequestArgs
	{
		/// <summary>
		///     Folder ID
		/// </summary>
		public string FolderID;

		/// <summary>
		///     Sort direction of all the devices within the provided folder ID.
		/// </summary>
		public SortDirection SortDirection;

		/// <summary>
		///     The type of entity the folder applies to.
		/// </summary>
		public EntityTypeEnum EntityType;

		/// <summary>
		///     Constructor
		/// </summary>
		/// <param name="folderID">ID of the folder we are move all the sub-devices in the direction provided.</param>
		/// <param name="sortDirection">Direction of the sorting of all the sub-devices in the folder.</param>
		/// <param name="entityType">The type of entity the folder applies to.</param>
		/// <param name="replyTo"></param>
		/// <param name="correlationID"></param>
		public SortEntityRequestArgs(string folderID, SortDirection sortDirection, EntityTypeEnum entityType, string replyTo, string correlationID)
		{
			// Folder whose entities are sorted.
			FolderID = folderID;
			// Direction applied to every entity in the folder.
			SortDirection = sortDirection;
			// Entity kind the folder holds.
			EntityType = entityType;
			// Reply routing; no auth token is set here.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
