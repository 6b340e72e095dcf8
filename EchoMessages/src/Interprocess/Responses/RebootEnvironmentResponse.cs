/*
 * No fields of its own. The default constructor starts at PROCESSING with null request_id and
 * error; the other passes its arguments through.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class RebootEnvironmentResponse : Response
    {

        public RebootEnvironmentResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public RebootEnvironmentResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
