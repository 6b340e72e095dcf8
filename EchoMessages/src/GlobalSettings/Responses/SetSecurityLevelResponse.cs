/*
 * Response with no fields of its own; its constructor only forwards status, request id and error.
 */
namespace Echo.Messages.GlobalSettings.Responses
{
    using Echo.Messages.Responses;

    public class SetSecurityLevelResponse : Response
    {
        public SetSecurityLevelResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {

        }
    }
}
