/*
 * Response to removing a tag's parent. It is a plain TagsResponse whose parameterless form starts
 * in PROCESSING.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class RemoveParentResponse : TagsResponse
    {
        public RemoveParentResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public RemoveParentResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
