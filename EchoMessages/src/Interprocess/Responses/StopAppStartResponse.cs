/*
 * Adds nothing to Response. The parameterless form is PROCESSING with null request_id and error;
 * the other passes its values straight through.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class StopAppStartResponse : Response
    {

        public StopAppStartResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }

        public StopAppStartResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
