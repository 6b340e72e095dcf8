/*
 * AutoDiscoverResponse subtype. The parameterless constructor starts in PROCESSING with an empty
 * Result. The other constructor passes its arguments through, so a null result stays null.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverEnableDHCPResponse : AutoDiscoverResponse
    {
        public AutoDiscoverEnableDHCPResponse() : base(Statuses.PROCESSING, null, new Result(), null)
        {

        }

        public AutoDiscoverEnableDHCPResponse(Statuses status, int? request_id, Result result, ResponseError error) : base(status, request_id, result, error)
        {

        }
    }
}
