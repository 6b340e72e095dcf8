/*
 * Pairs a plaintext global password with an encrypted auth token.
 */
namespace Echo.Gpf
{
    public class ServerGlobalPasswordAndEncryptedAuthToken
    {
        public string Password { get; set; }

        public string EncryptedAuthToken { get; set; }
    }
}
