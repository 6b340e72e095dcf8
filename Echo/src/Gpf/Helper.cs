/*
 * Chooses how to get the global password: a Local provider when the configured Rabbit server
 * address is this machine, otherwise a Remote one that asks through a key-exchange requestor. The
 * two getters create a provider for each call and dispose it before returning.
 */
using Echo.KeyExchange.Requestor;
using Echo.KeyExchangerServerHelper;
using Echo.Utilities;

namespace Echo.Gpf
{
    public static class Helper
    {
        public static string GetGlobalPassword(ServerOptions serverOption)
        {
            using (IGpf gpfProvider = Resolve(serverOption))
                {
                    return gpfProvider.GetGlobalPassword(serverOption).Password;
            }
        }

        public static ServerGlobalPasswordAndEncryptedAuthToken GetGlobalPasswordAndAuthToken(ServerOptions serverOption)
        {
            using (IGpf gpfProvider = Resolve(serverOption))
            {
                return gpfProvider.GetGlobalPassword(serverOption);
            }
        }

        public static IGpf Resolve(ServerOptions serverOptions)
        {
            // The address is lowercased and compared with the loopback literal and then with each
            // local IP's string form; a host name such as localhost matches neither and goes to
            // Remote.
            if ("127.0.0.1" == serverOptions.RabbitServer.ToLower())
            return new Local();
            else
            {
                foreach (var ipAddress in WindowsManagement.GetLocalIPs())
                    if (ipAddress?.ToString() == serverOptions.RabbitServer.ToLower())
                        return new Local();
            }

            return new Remote(GetRequestor(serverOptions));
        }

        static IRequestor GetRequestor(ServerOptions serverOptions)
        {
            return KeyExchangerServerHelper.Helper.ResolveRequestor(serverOptions, 5000);
        }
    }
}
