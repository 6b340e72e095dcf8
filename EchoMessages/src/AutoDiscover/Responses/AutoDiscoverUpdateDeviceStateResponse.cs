/*
 * Response with no payload and only the full constructor, so status must always be supplied.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverUpdateDeviceStateResponse : Response
    {
        public AutoDiscoverUpdateDeviceStateResponse(Statuses status, int? request_id, ResponseError error) : 
            base(status, request_id, error) { }
    }
}
