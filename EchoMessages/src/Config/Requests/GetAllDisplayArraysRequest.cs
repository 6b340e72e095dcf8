/*
 * Carries only BaseRequest's encrypted auth token; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetAllDisplayArraysRequest : BaseRequest
    {
        public GetAllDisplayArraysRequest(string encryptedAuthToken) : base(encryptedAuthToken)
        {
        }
    }
}
