/*
 * Holds a Base64-encoded public key string for a global password request, stored exactly as
 * passed.
 */
namespace Echo.Messages.KeyExchange.Requests
{
    public class GetGlobalPasswordRequest
    {
        public string Base64EncodedPublicKey { get; set; }

        public GetGlobalPasswordRequest(string base64EncodedPublicKey)
        {
            Base64EncodedPublicKey = base64EncodedPublicKey;
        }
    }
}
