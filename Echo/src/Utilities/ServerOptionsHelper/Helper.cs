/*
 * Builds ServerOptions instances and fills in the servers' passwords and auth tokens before
 * returning them. Each public overload constructs the options differently and then calls
 * SetTokensForServers, which fetches credentials once when all servers share one address, or once
 * per distinct address otherwise.
 */
using CommandLine;
using CommandLine.Text;
using Echo.Gpf;
using System.Threading;

namespace Echo.Utilities.ServerOptionsHelper
{
    public class Helper
    {
        private static int _instanceCount = 0;        

        public static ServerOptions GetServerOptions()
        {
            ServerOptions options = new ServerOptions();            
            SetTokensForServers(options);
            return options;
        }

        public static ServerOptions GetServerOptions(string setAllServers)
        {
            ServerOptions options = new ServerOptions(setAllServers);
            SetTokensForServers(options);
            return options;
        }
        public static ServerOptions GetServerOptions(string setAllServers, string password, string authToken)
        {
            ServerOptions options = new ServerOptions(setAllServers, password, authToken);
            SetTokensForServers(options);
            return options;
        }
        /// <summary>
        /// Parses command-line arguments into a ServerOptions; usage always receives the generated
        /// help text, and on a failed parse null is returned and no tokens are fetched.
        /// </summary>
        public static ServerOptions GetServerOptions(string[] args, out string usage)
        {
            ServerOptions options = new ServerOptions();
            ParserResult<ServerOptions> result = Parser.Default.ParseArguments(() => options, args);
            bool ok = result.Tag == ParserResultType.Parsed;
            usage = HelpText.AutoBuild(result, h => h, e => e).ToString();
            if (!ok)
            {
                return null;
            }            
            SetTokensForServers(options);            
            return options;
        }        

        private static void SetTokensForServers(ServerOptions options)
        {
            Interlocked.Increment(ref _instanceCount);
            int instances = _instanceCount;
            // With a shared address one lookup covers every server, e.g. three servers on one host
            // cost one call instead of three.
            if (options.HaveSameServerAddress)
            {
                var serverGlobalPasswordAndAuthToken = Gpf.Helper.GetGlobalPasswordAndAuthToken(options);
                options.SetPassAndAuthToken(serverGlobalPasswordAndAuthToken.Password, serverGlobalPasswordAndAuthToken.EncryptedAuthToken);
            }
            else
            {
                foreach (string serverAddress in options.DistinctServerAddresses)
                {
                    // A new ServerOptions holding only this address is used for the lookup, and
                    // the result is stored back under that server name.
                    var serverGlobalPasswordAndAuthToken = Gpf.Helper.GetGlobalPasswordAndAuthToken(new ServerOptions(serverAddress));
                    options.SetServersTokensByServerName(serverAddress, serverGlobalPasswordAndAuthToken.Password, serverGlobalPasswordAndAuthToken.EncryptedAuthToken);                    
                }
            }            
        }
    }
}
