/*
 * Response to human mode; the constructor takes a result argument but never stores it.
 */
namespace Echo.Messages.Responses
{
    public class ModeHumanResponse : Response
    {
        public ModeHumanResponse(Statuses status, int? request_id, object result, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
