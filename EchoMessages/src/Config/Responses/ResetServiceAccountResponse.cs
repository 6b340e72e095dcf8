/*
 * Carries only BaseResponse's success flag and message; it adds no fields.
 */
namespace Echo.Messages.Config.Responses
{
    public class ResetServiceAccountResponse : BaseResponse
    {
        public ResetServiceAccountResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
