/*
 * Adds no fields. The default constructor passes PROCESSING with null request_id and error to
 * Response.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class HeartbeatResponse : Response
    {

        public HeartbeatResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public HeartbeatResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
