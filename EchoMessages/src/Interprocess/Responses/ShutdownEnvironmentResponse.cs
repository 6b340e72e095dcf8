/*
 * Only base fields. Without arguments it is PROCESSING with null request_id and error; the
 * three-argument constructor forwards its values unchanged.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class ShutdownEnvironmentResponse : Response
    {

        public ShutdownEnvironmentResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public ShutdownEnvironmentResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
