/*
 * Response to updating a tag. It adds nothing to TagsResponse and starts in PROCESSING when built
 * without arguments.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class UpdateTagResponse : TagsResponse
    {
        public UpdateTagResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public UpdateTagResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
