/*
 * Response to renaming a tag. It derives directly from Response, not TagsResponse, and both
 * constructors set PreviousName and NewName to empty strings; the parameterless one starts in
 * PROCESSING with no request ID or error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Tags.Responses
{
    public class UpdateTagNameResponse : Echo.Messages.Responses.Response
    {
        public string PreviousName;
        public string NewName;

        public UpdateTagNameResponse() : base(Statuses.PROCESSING, null, null)
        {
            PreviousName = string.Empty;
            NewName = string.Empty;
        }

        public UpdateTagNameResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            PreviousName = string.Empty;
            NewName = string.Empty;
        }
    }
}
