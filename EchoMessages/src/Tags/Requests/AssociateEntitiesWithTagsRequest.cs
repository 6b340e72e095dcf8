/*
 * Asks to link entities to tags. Each EntityTagsObject pairs one entity ID with its tags, and the
 * single EntityType field covers every entry in the list.
 */
using Echo.Messages.Enums;
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class AssociateEntitiesWithTagsRequest
    {
        public List<EntityTagsObject> EntityTagsList;
        public EntityTypeEnum EntityType;

        public AssociateEntitiesWithTagsRequest(
            List<EntityTagsObject> entityTagsList,
            EntityTypeEnum entityType)
        {
            EntityTagsList = entityTagsList;
            EntityType = entityType;
        }
    }
}
