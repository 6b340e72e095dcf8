/*
 * Response with no payload of its own. The parameterless constructor starts in PROCESSING, and the
 * other forwards status, request id and error to the base.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverGetDeviceInfoResponse : Response
    {
        public AutoDiscoverGetDeviceInfoResponse() : base(Statuses.PROCESSING)
        {
        }

        public AutoDiscoverGetDeviceInfoResponse(Statuses status, int? request_id, ResponseError error) :
            base(status, request_id, error) { }
    }
}
