using System.Collections.Generic;
using Echo.KeyExchange.Requestor;
using Echo.Tracing;
using Echo.Utilities;

namespace Echo.KeyExchangerServerHelper
{
    /// <summary>
    /// Builds key exchange requestors on the "key_exchange" topic exchange of the rabbit server.
    /// </summary>
    public class Helper
    {
        public static IRequestor ResolveRequestor(ServerOptions serverOptions, int requestedConnectionTimeout)
        {
            // A requestor binds only to responses, so it never receives its own requests.
            List<string> routingKeysList = new List<string>() { "Echo.Messages.KeyExchange.Responses.#" };
            var messageProcessor = new MessageProcessor.RabbitMQ(serverOptions.RabbitServer, "key_exchange", "topic", routingKeysList, serverOptions.RabbitServerPassword, requestedConnectionTimeout);
            return new Requestor(new NullLogger(), messageProcessor, new MessageSerializerDeserializer.RabbitMQ());
        }
    }
}
