/*
 * Response to deleting entity tags. It adds no fields to TagsResponse, and its parameterless form
 * starts in PROCESSING.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class DeleteEntitiesTagsResponse : TagsResponse
    {
        public DeleteEntitiesTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public DeleteEntitiesTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
