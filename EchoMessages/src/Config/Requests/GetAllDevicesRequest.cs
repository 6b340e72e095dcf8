/*
 * Carries only BaseRequest's encrypted auth token; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetAllDevicesRequest : BaseRequest
    {
        public GetAllDevicesRequest(string encryptedAuthToken) : base(encryptedAuthToken) { }
    }
}
