/*
 * Request carrying a list of entity IDs and one entity type for all of them. The list is stored as
 * given, so a null list stays null.
 */
using Echo.Messages.Enums;
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class DeleteSystemTagsRequest
    {
        public List<string> EntityIDList;
        public EntityTypeEnum EntityType;


        public DeleteSystemTagsRequest( List<string> entityIDList, EntityTypeEnum entityType)
        {
            EntityIDList = entityIDList;
            EntityType = entityType;
        }
    }
}
