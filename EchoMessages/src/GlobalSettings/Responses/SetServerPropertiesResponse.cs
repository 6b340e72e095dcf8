/*
 * Payload-free response. The parameterless constructor builds it without status details; the other
 * forwards status, request id and error to Response.
 */
namespace Echo.Messages.GlobalSettings.Responses
{
    using Echo.Messages.Responses;

    public class SetServerPropertiesResponse : Response
    {
        public SetServerPropertiesResponse() : base() { }

        public SetServerPropertiesResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {

        }
    }
}
