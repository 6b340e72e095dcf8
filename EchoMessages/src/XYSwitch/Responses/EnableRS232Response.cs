/*
 * Response to an RS232 enable request. It adds no fields and has only the constructor that takes
 * status, request ID and error.
 */
namespace Echo.Messages.XYSwitch.Responses
{
    public class EnableRS232Response : Echo.Messages.Responses.Response
    {
        public EnableRS232Response(Statuses status, int? request_id, Echo.Messages.Responses.ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
