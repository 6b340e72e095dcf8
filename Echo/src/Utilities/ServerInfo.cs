/*
 * Groups a server address with its type, password and auth token.
 */
namespace Echo.Utilities
{
    public class ServerInfo
    {
        public ServerType Type { get; set; }
        public string Server { get; set; }
        public string Password { get; set; }
        public string AuthToken { get; set; }
    }
}
