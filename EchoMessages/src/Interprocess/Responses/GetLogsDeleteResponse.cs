/*
 * No fields beyond Response. The default constructor starts at PROCESSING with null request_id and
 * error; the other forwards its three arguments.
 */
using Echo.Messages.Responses;



namespace Echo.Messages.Interprocess.Responses
{
    public class GetLogsDeleteResponse : Response
    {

        public GetLogsDeleteResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public GetLogsDeleteResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }

    }
}
