/*
 * Response to syncing system tags. Both constructors set EntityType to None after the base
 * constructor runs, so a new response reports no entity type until a handler assigns one.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class SyncSystemTagsResponse : TagsResponse
    {
        public SyncSystemTagsResponse() : base(Statuses.PROCESSING, null, null)
        {
            EntityType = Echo.Messages.Enums.EntityTypeEnum.None;
        }

        public SyncSystemTagsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            EntityType = Echo.Messages.Enums.EntityTypeEnum.None;
        }
    }
}
