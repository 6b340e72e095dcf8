/*
 * No fields of its own. The default constructor gives PROCESSING with null request_id and error;
 * the other forwards its three arguments.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class StartAppStartResponse : Response
    {

        public StartAppStartResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }

        public StartAppStartResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
