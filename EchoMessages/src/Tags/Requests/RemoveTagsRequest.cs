/*
 * Request naming one entity by ID and type, together with the tags that go with it. All three
 * values are stored as given, with no checks.
 */
using Echo.Messages.Enums;
using System.Collections.Generic;

namespace Echo.Messages.Tags.Requests
{
    public class RemoveTagsRequest
    {
        public string EntityID;
        public EntityTypeEnum EntityType; //Device, User etc
        public List<TagObject> TagList;


        public RemoveTagsRequest( string entityID, EntityTypeEnum entityType, List<TagObject> tagList)
        {
            EntityID = entityID;
            EntityType = entityType;
            TagList = tagList;
        }
    }
}
