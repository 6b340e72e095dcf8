/*
 * Carries only BaseRequest's encrypted auth token; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class IsAdminRequest : BaseRequest
    {
        public IsAdminRequest(string encryptedAuthToken) : base(encryptedAuthToken)
        {
        }
    }
}
