/*
 * Response to deleting tags, with a TagsUpdated flag that both constructors set to false. The
 * empty constructor starts the base response in PROCESSING with null request ID and error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class DeleteTagsResponse : TagsResponse
    {
        public bool TagsUpdated;

        public DeleteTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
            TagsUpdated = false;
        }

        public DeleteTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            TagsUpdated = false;
        }
    }
}
