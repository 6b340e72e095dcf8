/*
 * Carries only the encrypted auth token that BaseRequest stores; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetAllDevicesNoLicenseRequest : BaseRequest
    {
        public GetAllDevicesNoLicenseRequest (string encryptedAuthToken) : base(encryptedAuthToken)
        {
        }
    }
}
