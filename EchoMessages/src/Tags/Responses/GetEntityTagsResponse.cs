/*
 * Response to fetching an entity's tags. It adds nothing to TagsResponse and starts in PROCESSING
 * by default.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class GetEntityTagsResponse : TagsResponse
    {
        public GetEntityTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public GetEntityTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
