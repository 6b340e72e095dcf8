/*
 * Reports which RS-232 server is active. Both constructors start it at None, and the parameterless
 * one also starts in PROCESSING with no request ID and no error.
 */
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Messages.Responses
{
    public class GetRS232StatusResponse : Response
    {
        public ActiveRS232Server ActiveServer;

        public GetRS232StatusResponse() : base(Statuses.PROCESSING, null, null)
        {
            ActiveServer = ActiveRS232Server.None;
        }

        public GetRS232StatusResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
            ActiveServer = ActiveRS232Server.None;
        }
    }
}
