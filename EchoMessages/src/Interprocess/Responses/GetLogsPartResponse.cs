/*
 * Returns one part of log data as bytes inside a Response.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{

    public class GetLogsPartResponse : Response
    {

        public byte[] LogPart;

        public GetLogsPartResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            // An empty array rather than null while the response is PROCESSING.
            LogPart = new byte[0];
        }


        public GetLogsPartResponse(Statuses status, int? request_id, ResponseError error, byte[] logPart)
            : base(status, request_id, error)
        {
            // Stored by reference as passed; a null argument is not replaced.
            LogPart = logPart;
        }

    }
}
