/*
 * Response to fetching entities by tag hierarchy. It adds no fields to TagsResponse and starts in
 * PROCESSING when built without arguments.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class GetEntitiesByTagHierarchyResponse : TagsResponse
    {
        public GetEntitiesByTagHierarchyResponse() : base(Statuses.PROCESSING, null, null)
        {
        }

        public GetEntitiesByTagHierarchyResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
