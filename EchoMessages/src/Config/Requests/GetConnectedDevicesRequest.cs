/*
 * Carries only BaseRequest's encrypted auth token; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetConnectedDevicesRequest : BaseRequest
    {
        public GetConnectedDevicesRequest(string encryptedAuthToken) : base(encryptedAuthToken)
        {
        }
    }
}
