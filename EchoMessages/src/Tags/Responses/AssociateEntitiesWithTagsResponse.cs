/*
 * Response to associating entities with tags. TagsAdded starts false in both constructors, and the
 * parameterless one starts in PROCESSING with a null request ID and no error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class AssociateEntitiesWithTagsResponse : TagsResponse
    {
        public bool TagsAdded;

        public AssociateEntitiesWithTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
            TagsAdded = false;
        }

        public AssociateEntitiesWithTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            TagsAdded = false;
        }
    }
}
