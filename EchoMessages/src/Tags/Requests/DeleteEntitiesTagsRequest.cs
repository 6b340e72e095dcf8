/*
 * Asks to delete the tags of the listed entity IDs, with one EntityType covering the whole list.
 */
using Echo.Messages.Enums;
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class DeleteEntitiesTagsRequest
    {
        public List<string> EntityIDList;
        public EntityTypeEnum EntityType;

        public DeleteEntitiesTagsRequest(List<string> entityIDList, EntityTypeEnum entityType)
        {
            EntityIDList = entityIDList;
            EntityType = entityType;
        }
    }
}
