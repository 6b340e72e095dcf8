/*
 * Carries only BaseResponse's success flag and message; no extra fields.
 */
namespace Echo.Messages.Config.Responses
{
    public class UpdateUserResponse : BaseResponse
    {
        public UpdateUserResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
