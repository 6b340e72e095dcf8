/*
 * Carries only BaseRequest's encrypted auth token; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetAllLayoutsRequest : BaseRequest
    {
        public GetAllLayoutsRequest(string encryptedAuthToken) : base(encryptedAuthToken)
        {
        }
    }
}
