/*
 * Response to fetching the tag hierarchy. It relies on TagsResponse's lists and starts in
 * PROCESSING when built without arguments.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class GetTagHierarchyResponse : TagsResponse
    {
        public GetTagHierarchyResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public GetTagHierarchyResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
