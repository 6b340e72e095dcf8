/*
 * Carries only BaseRequest's encrypted auth token; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetFactoryEDIDListRequest : BaseRequest
    {
        public GetFactoryEDIDListRequest(string encryptedAuthToken) : base(encryptedAuthToken)
        {
        }
    }
}
