/*
 * Response with no payload. The parameterless constructor starts in PROCESSING, and the other
 * forwards status, the optional request id and the error to Response.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverBlinkDeviceResponse : Response
    {
        public AutoDiscoverBlinkDeviceResponse() : base(Statuses.PROCESSING)
        {

        }

        public AutoDiscoverBlinkDeviceResponse(Statuses status, int? request_id, ResponseError error) :
            base(status, request_id, error) { }
    }
}
