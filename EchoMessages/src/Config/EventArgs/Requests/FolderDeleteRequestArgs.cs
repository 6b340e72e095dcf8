namespace Echo.Messages.Config.EventArgs.Requests
{
	using Enums;

	/// <summary>
	///     Event args for folder delete request
	/// </summary>
	public class FolderDeleteRequestArgs : RequestArgs
	{
		/// <summary>
		///     ID of folder to delete
		/// </summary>
		public string FolderID;

		/// <summary>
		///     ID of folder to move orphaned entities
		/// </summary>
		public string NewFolderID;

		/// <summary>
		///     Type of entity we are deleting
		/// </summary>
		public EntityTypeEnum EntityType;

        /// <summary>
        ///     Delete Entities within the given folder
        /// </summary>
        public bool DeleteEntities;

		/// <summary>
		///     Event args for folder delete request
		/// </summary>
		/// <param name="folderID">ID of folder to delete</param>
		/// <param name="newFolderID">ID of folder to move orphaned entities</param>
		/// <param name="entityType">Type of entity we are deleting</param>
		/// <param name="encryptedAuthToken">encrypted auth token</param>
		/// <param name="replyTo"></param>
		/// <param name="correlationID"></param>
		/// <param name="deleteEntities"></param>
		public FolderDeleteRequestArgs(string folderID, string newFolderID, EntityTypeEnum entityType, string encryptedAuthToken,
									   bool deleteEntities, string replyTo, string correlationID)
		{
			// Folder to remove.
			FolderID = folderID;
			// Target for orphaned entities when they are kept.
			NewFolderID = newFolderID;
			// Tells which entity kind the folder holds.
			EntityType = entityType;
			// Unlike the other folder args constructors, this one sets the auth token.
			EncryptedAuthToken = encryptedAuthToken;
            // When true, entities in the folder are deleted with it.
            DeleteEntities = deleteEntities;
			// Parameter order differs from field order: deleteEntities comes before replyTo.
			ReplyTo = replyTo;
			// Correlates the reply to this request.
			CorrelationID = correlationID;
		}
	}
}
