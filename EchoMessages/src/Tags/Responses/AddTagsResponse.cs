/*
 * Response to adding tags. It adds nothing to TagsResponse, and its parameterless form starts as
 * PROCESSING with a null request ID and error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class AddTagsResponse : TagsResponse
    {
        public AddTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public AddTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
