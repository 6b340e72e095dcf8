/*
 * Response to deleting system tags. It adds no fields to TagsResponse, and its default form starts
 * in PROCESSING with no request ID.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class DeleteSystemTagsResponse : TagsResponse
    {
        public DeleteSystemTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public DeleteSystemTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
