/*
 * Response with no fields of its own. The parameterless form starts as PROCESSING with no request
 * ID or error; the other passes the caller's values to Response.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Redundancy.Responses
{
    public class DeleteRedundantConfigsResponse : Response
    {
        public DeleteRedundantConfigsResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            
        }

        public DeleteRedundantConfigsResponse(Statuses status,
                                              int? request_id,
                                              ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
