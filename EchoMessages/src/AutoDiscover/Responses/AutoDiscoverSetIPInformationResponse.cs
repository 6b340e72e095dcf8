/*
 * AutoDiscoverResponse subtype. The parameterless constructor gives PROCESSING and an empty
 * Result, while the other forwards status, request id, result and error as given.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverSetIPInformationResponse : AutoDiscoverResponse
    {
        public AutoDiscoverSetIPInformationResponse() : base(Statuses.PROCESSING, null, new Result(), null)
        {
            
        }

        public AutoDiscoverSetIPInformationResponse(Statuses status, int? request_id, Result result, ResponseError error) : base(status, request_id, result, error)
        {

        }
    }
}
