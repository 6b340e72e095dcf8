/*
 * Carries only BaseResponse's success flag and message; no extra fields.
 */
namespace Echo.Messages.Config.Responses
{
    public class SetFactoryEDIDResponse : BaseResponse
    {
        public SetFactoryEDIDResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
