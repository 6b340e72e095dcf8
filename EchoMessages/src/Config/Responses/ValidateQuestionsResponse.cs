/*
 * Carries only BaseResponse's success flag and message; no extra fields.
 */
namespace Echo.Messages.Config.Responses
{
    public class ValidateQuestionsResponse : BaseResponse
    {
        public ValidateQuestionsResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
