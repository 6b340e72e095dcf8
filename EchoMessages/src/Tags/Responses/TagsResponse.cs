/*
 * Base for most tag responses. The constructor passes status, request ID and error to Response,
 * then creates three new empty lists and sets EntityType to None, so subclasses and handlers can
 * add to the lists without null checks.
 */
using Echo.Messages.Enums;
using Echo.Messages.Responses;
using System.Collections.Generic;

namespace Echo.Messages.Tags.Responses
{
    public class TagsResponse : Echo.Messages.Responses.Response
    {
        public List<EntityTagsObject> EntityTagsList;
        public List<TagObject> TagList;
        public List<TagEntitiesObject> TagEntitiesList;
        public EntityTypeEnum EntityType;

        public TagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            EntityTagsList = new List<EntityTagsObject>();
            TagList = new List<TagObject>();
            TagEntitiesList = new List<TagEntitiesObject>();
            EntityType = EntityTypeEnum.None;
        }
    }
}
