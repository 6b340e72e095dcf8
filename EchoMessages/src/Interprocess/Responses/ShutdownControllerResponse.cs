/*
 * Has no default constructor; every instance needs an explicit status, request_id and error.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class ShutdownControllerResponse : Response
    {

        public ShutdownControllerResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
