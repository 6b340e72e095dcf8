/*
 * Holds a folder ID, a SortDirection value and an EntityTypeEnum value, with no auth token; the
 * SortDirection field shares its type's name.
 */
using Echo.Messages.Enums;

namespace Echo.Messages.Config.Requests
{
    public class SortEntityRequest
    {
        public string FolderID;
        public SortDirection SortDirection;
        public EntityTypeEnum EntityType;

        public SortEntityRequest(string folderID, SortDirection sortDirection, EntityTypeEnum entityType)
        {
            this.FolderID = folderID;
            this.SortDirection = sortDirection;
            this.EntityType = entityType;
        }
    }
}
