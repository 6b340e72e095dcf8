/*
 * Request type with no fields; an instance carries nothing beyond its type.
 */
namespace Echo.Messages.Licensing.Requests
{
    public class GetLicenseKeyRequest
    {
        public GetLicenseKeyRequest()
        {
            
        }
    }
}
