/*
 * AutoDiscoverResponse subtype. Built without arguments, it starts in PROCESSING with an empty
 * Result. The full constructor passes everything through, so a null result stays null.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverGetMACIPsResponse : AutoDiscoverResponse
    {
        public AutoDiscoverGetMACIPsResponse() : base(Statuses.PROCESSING, null, new Result(), null)
        {

        }

        public AutoDiscoverGetMACIPsResponse(Statuses status, int? request_id, Result result, ResponseError error) : base(status, request_id, result, error)
        {

        }
    }
}
