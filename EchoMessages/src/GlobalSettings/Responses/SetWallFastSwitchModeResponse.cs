/*
 * Payload-free response with two constructors: one without status details and one forwarding
 * status, request id and error to Response.
 */
namespace Echo.Messages.GlobalSettings.Responses
{
    using Echo.Messages.Responses;

    public class SetWallFastSwitchModeResponse : Response
    {
        public SetWallFastSwitchModeResponse() : base() { }

        public SetWallFastSwitchModeResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {

        }
    }
}
