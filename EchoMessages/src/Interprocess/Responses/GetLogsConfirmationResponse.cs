/*
 * Reports a GetLogsRequestID, the same ID field that LogsReady, GetLogsPartRequest and
 * GetLogsDeleteRequest carry.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetLogsConfirmationResponse : Response
    {
        public string GetLogsRequestID;

        public GetLogsConfirmationResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            GetLogsRequestID = string.Empty;
        }

        public GetLogsConfirmationResponse(Statuses status, int? request_id, ResponseError error) 
            : base(status, request_id, error)
        {
            // Both constructors set it to empty, never null, so any real ID must be assigned after
            // construction.
            GetLogsRequestID = string.Empty;
        }
    }
}
