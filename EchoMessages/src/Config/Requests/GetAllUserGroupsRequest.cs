/*
 * Carries only an encrypted auth token, held as its own field rather than via BaseRequest.
 */
namespace Echo.Messages.Config.Requests
{
    public class GetAllUserGroupsRequest
    {
        public string EncryptedAuthToken;

        public GetAllUserGroupsRequest(string encryptedAuthToken)
        {
            EncryptedAuthToken = encryptedAuthToken;
        }
    }
}
