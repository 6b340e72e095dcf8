/*
 * Response to fetching entities by tags. It is a plain TagsResponse whose parameterless form
 * starts in PROCESSING.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class GetEntitiesByTagsResponse : TagsResponse
    {
        public GetEntitiesByTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public GetEntitiesByTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
