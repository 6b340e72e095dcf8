/*
 * Pairs a GetLogsRequestID with a Part index. Neither value is validated or range-checked here.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class GetLogsPartRequest
    {

        public string GetLogsRequestID;
        public int Part;

        public GetLogsPartRequest(string getLogsRequestID, int part)
        {
            GetLogsRequestID = getLogsRequestID;
            Part = part;
        }

    }
}
