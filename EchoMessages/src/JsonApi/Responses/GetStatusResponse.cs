/*
 * Reports two flags, TcpEnabled and RS232Enabled, which match the EnableTcp and EnableRS232
 * requests.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.JsonApi.Responses
{
    public class GetStatusResponse : Response
    {

        public bool TcpEnabled;
        public bool RS232Enabled;

        public GetStatusResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            TcpEnabled = false;
            RS232Enabled = false;
        }

        public GetStatusResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
            TcpEnabled = false;
            // Both constructors reset the flags to false. The sender must set the real state after
            // construction.
            RS232Enabled = false;
        }
    }

}
