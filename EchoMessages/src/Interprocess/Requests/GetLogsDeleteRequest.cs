/*
 * Holds a GetLogsRequestID, the same field that LogsReady and GetLogsConfirmationResponse carry.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class GetLogsDeleteRequest
    {
        public string GetLogsRequestID;

        public GetLogsDeleteRequest(string getLogsRequestID)
        {
            GetLogsRequestID = getLogsRequestID;
        }

    }
}
