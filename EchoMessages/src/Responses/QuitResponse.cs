/*
 * Response to quit; the constructor takes a result argument but never stores it.
 */
namespace Echo.Messages.Responses
{
    public class QuitResponse : Response
    {
        public QuitResponse(Statuses status, int? request_id, object result, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
