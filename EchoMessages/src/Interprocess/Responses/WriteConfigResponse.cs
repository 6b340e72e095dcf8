/*
 * Only base fields. The default constructor starts at PROCESSING with null request_id and error;
 * the other forwards its arguments.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class WriteConfigResponse : Response
    {

        public WriteConfigResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }

        public WriteConfigResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
