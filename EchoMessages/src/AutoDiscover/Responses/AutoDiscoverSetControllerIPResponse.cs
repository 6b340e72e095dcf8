/*
 * AutoDiscoverResponse subtype. Without arguments it is PROCESSING with an empty Result. The full
 * constructor forwards every argument, null result included.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverSetControllerIPResponse : AutoDiscoverResponse
    {
        public AutoDiscoverSetControllerIPResponse():base(Statuses.PROCESSING, null, new Result(), null)
        {
            
        }

        public AutoDiscoverSetControllerIPResponse(Statuses status, int? request_id, Result result, ResponseError error) : base(status, request_id, result, error)
        {

        }
    }
}
