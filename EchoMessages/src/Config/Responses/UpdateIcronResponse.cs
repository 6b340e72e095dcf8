/*
 * Carries only BaseResponse's success flag and message; no extra fields.
 */
namespace Echo.Messages.Config.Responses
{
    public class UpdateIcronResponse : BaseResponse
    {
        public UpdateIcronResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
