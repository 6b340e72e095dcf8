/*
 * Status-only response. The parameterless form starts as PROCESSING with no request ID and no
 * error.
 */
using Echo.Messages;



namespace Echo.Messages.Responses
{
    public class SetRS232ServerResponse : Response
    {
        public SetRS232ServerResponse() : base(Statuses.PROCESSING, null, null)
        {

        }

        public SetRS232ServerResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
