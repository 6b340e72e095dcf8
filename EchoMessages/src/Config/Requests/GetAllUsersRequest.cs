/*
 * Carries only an encrypted auth token, held in its own field, not BaseRequest.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetAllUsersRequest
    {
        public string EncryptedAuthToken;

        public GetAllUsersRequest(string encryptedAuthToken)
        {
            EncryptedAuthToken = encryptedAuthToken;
        }
    }
}
