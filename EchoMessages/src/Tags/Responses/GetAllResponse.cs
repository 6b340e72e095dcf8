/*
 * Response to fetching all tags. It uses TagsResponse's lists as they are and starts in PROCESSING
 * when built without arguments.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class GetAllResponse : TagsResponse
    {
        public GetAllResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public GetAllResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
