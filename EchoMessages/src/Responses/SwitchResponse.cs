/*
 * Response to a switch; the constructor takes a result argument but never stores it.
 */
namespace Echo.Messages.Responses
{
    public class SwitchResponse : Response
    {
        public SwitchResponse(Statuses status, int? request_id, object result, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
