/*
 * Response to removing tags. It adds nothing to TagsResponse, and its default constructor starts
 * it in PROCESSING.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class RemoveTagsResponse : TagsResponse
    {
        public RemoveTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public RemoveTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
