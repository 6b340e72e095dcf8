// Stand-in for DevOne.Security.Cryptography.BCrypt (not served by the registry): the two calls
// StringCipher makes, handed on to the served package BCrypt.Net-Next.
namespace DevOne.Security.Cryptography.BCrypt
{
    public static class BCryptHelper
    {
        public static string GenerateSalt(int workFactor)
        {
            return global::BCrypt.Net.BCrypt.GenerateSalt(workFactor);
        }

        public static string HashPassword(string password, string salt)
        {
            return global::BCrypt.Net.BCrypt.HashPassword(password, salt);
        }
    }
}
