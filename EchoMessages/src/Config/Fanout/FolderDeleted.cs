/*
 * Holds a folder ID and an EntityTypeEnum value; it carries no success flag or message.
 */
using Echo.Messages.Enums;

namespace Echo.Messages.Config.Fanout
{
    public class FolderDeleted
    {
        public string FolderID;
        public EntityTypeEnum EntityType;

        public FolderDeleted(string folderID, EntityTypeEnum entityType)
        {
            this.FolderID = folderID;
            this.EntityType = entityType;
        }
    }
}
