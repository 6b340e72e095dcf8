/*
 * Carries the ID of a folder to delete, a second folder ID in NewFolderID, an EntityTypeEnum
 * value, a DeleteEntities flag and an encrypted auth token kept as its own field, not via
 * BaseRequest.
 */
using Echo.Messages.Enums;

namespace Echo.Messages.Config.Requests
{
    public class FolderDeleteRequest
    {
        public string FolderID;
        public string NewFolderID;
        public EntityTypeEnum EntityType;
        public string EncryptedAuthToken;
        public bool DeleteEntities;

        public FolderDeleteRequest(string folderID, string newFolderID, EntityTypeEnum entityType, string encryptedAuthToken, bool deleteEntities)
        {
            this.FolderID = folderID;
            this.NewFolderID = newFolderID;
            this.EntityType = entityType;
            this.EncryptedAuthToken = encryptedAuthToken;
            this.DeleteEntities = deleteEntities;
        }
    }
}
