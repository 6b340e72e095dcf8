/*
 * Carries only BaseResponse's success flag and message; it adds no fields.
 */
namespace Echo.Messages.Config.Responses
{
    public class SetLastLayoutOnDisplayArrayResponse : BaseResponse
    {
        public SetLastLayoutOnDisplayArrayResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
