/*
 * Reports whether TCP and RS232 are enabled. Both constructors set both flags to false, so they
 * stay false until a handler sets them; the parameterless constructor starts in PROCESSING with no
 * request ID or error.
 */
namespace Echo.Messages.XYSwitch.Responses
{
    public class GetStatusResponse : Echo.Messages.Responses.Response
    {
        public bool TcpEnabled;
        public bool RS232Enabled;

        public GetStatusResponse() : base(Statuses.PROCESSING, null, null)
        {
            TcpEnabled = false;
            RS232Enabled = false;
        }

        public GetStatusResponse(Statuses status, int? request_id, Echo.Messages.Responses.ResponseError error) : base(status, request_id, error)
        {
            TcpEnabled = false;
            RS232Enabled = false;
        }
    }
}
