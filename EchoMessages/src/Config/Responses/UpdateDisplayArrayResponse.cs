/*
 * Carries only BaseResponse's success flag and message; it adds no fields.
 */
namespace Echo.Messages.Config.Responses
{
    public class UpdateDisplayArrayResponse : BaseResponse
    {

        public UpdateDisplayArrayResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
