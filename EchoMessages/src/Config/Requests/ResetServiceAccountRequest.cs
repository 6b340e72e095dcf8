/*
 * Carries only BaseRequest's encrypted auth token; it adds no fields.
 */
namespace Echo.Messages.Config.Requests
{
    public class ResetServiceAccountRequest : BaseRequest
    {

        public ResetServiceAccountRequest(string encryptedAuthToken) : base(encryptedAuthToken)
        {
        }
    }
}
