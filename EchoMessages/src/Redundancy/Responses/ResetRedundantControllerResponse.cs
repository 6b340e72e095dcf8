/*
 * Response with no fields of its own. The parameterless form starts as PROCESSING with no request
 * ID or error; the other forwards the caller's values.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Redundancy.Responses
{
    public class ResetRedundantControllerResponse : Response
    {
        public ResetRedundantControllerResponse()
            : base(Statuses.PROCESSING, null, null)
        {

        }

        public ResetRedundantControllerResponse(Statuses status,
                                                int? request_id,
                                                ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
