/*
 * Response to a lookup by entities and tags. It derives from TagsForEntitiesResponse, so it
 * carries only TagEntitiesList and none of TagsResponse's other lists.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class GetByEntitiesAndTagsResponse : TagsForEntitiesResponse
    {
        public GetByEntitiesAndTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public GetByEntitiesAndTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
