/*
 * Response to a TCP enable request. It adds no fields and has only the full constructor.
 */
namespace Echo.Messages.XYSwitch.Responses
{
    public class EnableTcpResponse : Echo.Messages.Responses.Response
    {
        public EnableTcpResponse(Statuses status, int? request_id, Echo.Messages.Responses.ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
