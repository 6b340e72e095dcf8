/*
 * Adds nothing to Response. Without arguments it is PROCESSING with null request_id and error.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetLogsResponse : Response
    {

        public GetLogsResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public GetLogsResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
