/*
 * Response to require; the constructor takes a result argument but never stores it.
 */
namespace Echo.Messages.Responses
{
    public class RequireResponse : Response
    {
        public RequireResponse(Statuses status, int? request_id, object result, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
