/*
 * Response to adding a parent tag with its children. It inherits TagsResponse's lists and sets
 * TagsAdded to false in both constructors; the parameterless one also starts in PROCESSING with no
 * request ID or error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class AddTagParentWithChildrenResponse : TagsResponse
    {
        public bool TagsAdded;

        public AddTagParentWithChildrenResponse() : base(Statuses.PROCESSING, null, null)
        {
            TagsAdded = false;
        }

        public AddTagParentWithChildrenResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            TagsAdded = false;
        }
    }
}
