/*
 * Status-only response. The parameterless form starts as PROCESSING with no request ID and no
 * error.
 */
using Echo.Messages;

namespace Echo.Messages.Responses
{
    public class SetExternalControlResponse : Response
    {
        public SetExternalControlResponse() : base(Statuses.PROCESSING, null, null)
        {

        }

        public SetExternalControlResponse(Statuses status, int? request_id, ResponseError error) 
            : base(status, request_id, error)
        {

        }
    }
}
