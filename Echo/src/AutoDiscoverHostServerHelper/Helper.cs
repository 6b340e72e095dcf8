/*
 * Builds the RabbitMQ-based auto-discover host and its requestors from server options. Each
 * factory pairs a tracer on the logging server with a RabbitMQ message processor and a RabbitMQ
 * serializer. The processor is given "ip_repository", "topic" and a list of routing keys. The host
 * binds to request messages, while both requestor factories bind to responses and fanout messages,
 * so each side receives what the other publishes.
 */
using Echo.IxtaRioTranslatorServerHelper;
using Echo.AutoDiscoverHost;
using Echo.AutoDiscoverHostRequestor;
using Echo.ConfigurationServerHelper;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using System.Collections.Generic;

namespace Echo.AutoDiscoverHostServerHelper
{
    public class Helper
    {
        public static Host ResolveHost(ServerOptions cmdLineOptions)
        {
            List<string> routingKeys = new List<string>();
            // In a topic pattern, # matches zero or more dot-separated words, so every message
            // under the requests prefix reaches the host.
            routingKeys.Add("Echo.Messages.AutoDiscover.Requests.#");
            // An explicit auth token wins; a null or empty option falls back to the default
            // service-user token for the configured configuration server.
            string token = (string.IsNullOrEmpty(cmdLineOptions.ConfigurationServerAuthToken)) ? DefaultUserConfiguration.Defaults.ServiceUserEncryptedAuthToken(cmdLineOptions.ConfigurationServer) : cmdLineOptions.ConfigurationServerAuthToken;
            // Beyond the logging and messaging objects, the host also receives the IxtaRio, Icron
            // and configuration-server collaborators resolved from the same options.
            return new Host(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword),
                new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "ip_repository", "topic", routingKeys, cmdLineOptions.RabbitServerPassword, 30000, false, true, string.Empty),
                new MessageSerializerDeserializer.RabbitMQ(),
                IxtaRioTranslatorServerHelper.Helper.ResolveCommandRequestor(cmdLineOptions, null),
                IxtaRioTranslatorServerHelper.Helper.ResolveListener(cmdLineOptions, null),
                IcronTranslatorServerHelper.Helper.ResolveCommandRequestorNullLogger(cmdLineOptions),
                ConfigurationServerHelper.Helper.ResolveConfigurationListenerNullLogger(cmdLineOptions, false),
                ConfigurationServerHelper.Helper.ResolveConfigurationSenderNullLogger(cmdLineOptions),
                token
                );
        }

        public static HostRequestor ResolveHostRequestor(ServerOptions cmdLineOptions)
        {
            List<string> routingKeys = new List<string>();
            // These two keys mirror the host's request binding, so the requestor sees replies and
            // broadcasts.
            routingKeys.Add("Echo.Messages.AutoDiscover.Responses.#");
            routingKeys.Add("Echo.Messages.AutoDiscover.Fanout.#");
            return new HostRequestor(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword),
                new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "ip_repository", "topic", routingKeys, cmdLineOptions.RabbitServerPassword, 30000, false, true, string.Empty),
                new MessageSerializerDeserializer.RabbitMQ());
        }

        /// <summary>
        /// Differs from ResolveHostRequestor only in the processor arguments: 5000 instead of
        /// 30000, and the caller's local IP where the others pass an empty string.
        /// </summary>
        public static HostRequestor ResolveWelrolorStartupAssistantHostRequestor(ServerOptions serverOptions, string localIP)
        {
            List<string> routingKeys = new List<string>();
            routingKeys.Add("Echo.Messages.AutoDiscover.Responses.#");
            routingKeys.Add("Echo.Messages.AutoDiscover.Fanout.#");
            return new HostRequestor(new TraceRabbitMQ(serverOptions.LoggingServer, "zenrolio_logging", serverOptions.LoggingServerPassword),
                new MessageProcessor.RabbitMQ(serverOptions.RabbitServer, "ip_repository", "topic", routingKeys, serverOptions.RabbitServerPassword, 5000, false, true, localIP), //5000 timeout for tsa instead of 30000
                new MessageSerializerDeserializer.RabbitMQ());
        }


    }
}
