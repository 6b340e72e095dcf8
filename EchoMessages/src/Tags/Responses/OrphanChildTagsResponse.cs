/*
 * Response to orphaning child tags. It adds no fields to TagsResponse, and its default form starts
 * in PROCESSING.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class OrphanChildTagsResponse : TagsResponse
    {
        public OrphanChildTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public OrphanChildTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
