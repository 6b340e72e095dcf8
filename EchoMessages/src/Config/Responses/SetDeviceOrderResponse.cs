/*
 * Adds no fields to Response; the parameterless constructor starts in PROCESSING, the other takes
 * status, request ID and error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Config.Responses
{
    public class SetDeviceOrderResponse : Response
    {
        public SetDeviceOrderResponse() : base(Response.Statuses.PROCESSING) {}
        public SetDeviceOrderResponse (Statuses status, int? request_id, ResponseError error) : base (status, request_id, error) { }
    }
}
