/*
 * Holds the encrypted auth token string that deriving request types pass up through their
 * constructors.
 */
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;

namespace Echo.Messages.Config.Requests
{
    public class BaseRequest
    {
        public string EncryptedAuthToken { get; set; }

        public BaseRequest(string encryptedAuthToken)
        {
            EncryptedAuthToken = encryptedAuthToken;
        }

    }
}
