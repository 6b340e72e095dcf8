/*
 * Builds configuration listeners and configuration senders that each subscribe to the
 * "echo_configuration" topic exchange on the configuration server named in ServerOptions. Every
 * listener overload except the startup-assistant one ends in the ITracer overload, which picks the
 * auth token and builds the subscriber. Callers that give no routing keys get the
 * "Echo.Messages.Config.#" pattern, while senders subscribe to "Echo.Messages.Config.Responses.#"
 * instead. Overloads without a logger create either a TraceRabbitMQ tracer from the logging-server
 * options or a NullLogger. No state is kept between calls, so each call builds new subscriber,
 * serializer and tracer objects.
 */
using System.Collections.Generic;
using Echo.Utilities;
using Echo.DefaultUserConfiguration;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.ConfigurationRabbitMQ;
using Echo.Tracing;

namespace Echo.ConfigurationServerHelper
{
    public class Helper
    {
        /// <summary>
        /// Wraps the single key in a one-element list, so this path gets the same TraceRabbitMQ
        /// logger as the list overload.
        /// </summary>
        public static RabbitMQConfigurationListener ResolveConfigurationListener(ServerOptions cmdLineOptions, string routingKey, bool isAccessFacade = false)
        {
            List<string> lstRoutingKeys = new List<string>();
            lstRoutingKeys.Add(routingKey);

            return ResolveConfigurationListener(cmdLineOptions, lstRoutingKeys, isAccessFacade);
        }

        /// <summary>
        /// Creates a new tracer for each call, using LoggingServer and LoggingServerPassword from
        /// the options.
        /// </summary>
        public static RabbitMQConfigurationListener ResolveConfigurationListener(ServerOptions cmdLineOptions, List<string> routingKeys, bool isAccessFacade = false)
        {
            ITracer logger = new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword);
            return ResolveConfigurationListener(logger, cmdLineOptions, routingKeys, isAccessFacade);
        }

        /// <summary>
        /// Same as the list overload above, but trace output goes to a NullLogger.
        /// </summary>
        public static RabbitMQConfigurationListener ResolveConfigurationListenerNullLogger(ServerOptions cmdLineOptions, List<string> routingKeys, bool isAccessFacade = false)
        {
            ITracer logger = new NullLogger();
            return ResolveConfigurationListener(logger, cmdLineOptions, routingKeys, isAccessFacade);
        }

        /// <summary>
        /// Equivalent to the ITracer overload with the default pattern, with a NullLogger supplied.
        /// </summary>
        public static RabbitMQConfigurationListener ResolveConfigurationListenerNullLogger(ServerOptions cmdLineOptions, bool isAccessFacade = false)
        {
            ITracer logger = new NullLogger();
            return ResolveConfigurationListener(logger, cmdLineOptions,  new List<string>(new[] { "Echo.Messages.Config.#" }), isAccessFacade);
        }

        public static RabbitMQConfigurationListener ResolveConfigurationListener(ITracer logger, ServerOptions cmdLineOptions, List<string> routingKeys, bool isAccessFacade = false)
        {
            // An explicit ConfigurationServerAuthToken wins. If it is null or empty, for example
            // "", the token comes from Defaults.ServiceUserEncryptedAuthToken for the
            // configuration server.
            string config_auth_token = string.IsNullOrEmpty(cmdLineOptions.ConfigurationServerAuthToken) ? Defaults.ServiceUserEncryptedAuthToken(cmdLineOptions.ConfigurationServer) : cmdLineOptions.ConfigurationServerAuthToken;
            // The routing keys are passed through unchanged, and the last argument is empty here,
            // unlike the startup-assistant variants.
            Echo.MessageProcessor.RabbitMQ configRabbitMQsub = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.ConfigurationServer, "echo_configuration", "topic", routingKeys, cmdLineOptions.ConfigurationServerPassword, 30000, false, true, string.Empty);

            // isAccessFacade is only forwarded to the listener; nothing in this class reads it.
            return new RabbitMQConfigurationListener(logger, configRabbitMQsub, new Echo.MessageSerializerDeserializer.RabbitMQ(), config_auth_token, isAccessFacade);
        }

        /// <summary>
        /// Resolves through three hops, to the string overload, then the list overload, then the
        /// ITracer overload, so it ends up with a TraceRabbitMQ logger.
        /// </summary>
        public static RabbitMQConfigurationListener ResolveConfigurationListener(ServerOptions cmdLineOptions, bool isAccessFacade = false)
        {
            return ResolveConfigurationListener(cmdLineOptions, "Echo.Messages.Config.#", isAccessFacade);
        }

        public static RabbitMQConfigurationListener ResolveConfigurationListener(ITracer logger, ServerOptions cmdLineOptions, bool isAccessFacade = false)
        {
            return ResolveConfigurationListener(logger, cmdLineOptions, new List<string>(new[] { "Echo.Messages.Config.#" }), isAccessFacade);
        }

        /// <summary>
        /// Builds its subscriber directly instead of delegating. It passes localIP as the last
        /// subscriber argument and always sets isAccessFacade to false.
        /// </summary>
        public static RabbitMQConfigurationListener ResolveWelrolorStartupAssistantConfigurationListenerNullLogger(ServerOptions serverOptions, string localIP)
        {
            string config_auth_token = string.IsNullOrEmpty(serverOptions.ConfigurationServerAuthToken) ? Defaults.ServiceUserEncryptedAuthToken(serverOptions.ConfigurationServer) : serverOptions.ConfigurationServerAuthToken;
            string sessionID = localIP;
            Echo.MessageProcessor.RabbitMQ configRabbitMQsub = new Echo.MessageProcessor.RabbitMQ(serverOptions.ConfigurationServer, "echo_configuration", "topic", new List<string>(new[] { "Echo.Messages.Config.#" }), serverOptions.ConfigurationServerPassword, 30000, false, true, sessionID);

            ITracer logger = new NullLogger();
            return new RabbitMQConfigurationListener(logger, configRabbitMQsub, new Echo.MessageSerializerDeserializer.RabbitMQ(), config_auth_token, false);
        }

        public static Echo.Configuration.IConfigurationRequestor ResolveConfigurationSenderNullLogger(ServerOptions cmdLineOptions)
        {
            ITracer logger = new NullLogger();
            return ResolveConfigurationSender(logger, cmdLineOptions);
        }

        /// <summary>
        /// Constructs the subscriber itself rather than calling the ITracer overload below, so any
        /// change to the subscriber arguments has to be made in both places.
        /// </summary>
        public static Echo.Configuration.IConfigurationRequestor ResolveConfigurationSender(ServerOptions cmdLineOptions)
        {
            List<string> lstRoutingKeys = new List<string>();
            lstRoutingKeys.Add("Echo.Messages.Config.Responses.#");
            Echo.MessageProcessor.RabbitMQ configRabbitMQsub = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.ConfigurationServer, "echo_configuration", "topic", lstRoutingKeys, cmdLineOptions.ConfigurationServerPassword, 30000, false, true, string.Empty);
            ITracer logger = new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword);
            return new RabbitMQConfigurationSender(logger, configRabbitMQsub, new Echo.MessageSerializerDeserializer.RabbitMQ());
        }

        public static Echo.Configuration.IConfigurationRequestor ResolveConfigurationSender(ITracer logger, ServerOptions cmdLineOptions)
        {
            List<string> lstRoutingKeys = new List<string>();
            lstRoutingKeys.Add("Echo.Messages.Config.Responses.#");
            Echo.MessageProcessor.RabbitMQ configRabbitMQsub = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.ConfigurationServer, "echo_configuration", "topic", lstRoutingKeys, cmdLineOptions.ConfigurationServerPassword, 30000, false, true, string.Empty);
            return new RabbitMQConfigurationSender(logger, configRabbitMQsub, new Echo.MessageSerializerDeserializer.RabbitMQ());
        }

        /// <summary>
        /// Differs from the other senders in two arguments: it passes 5000 where they pass 30000,
        /// and localIP where they pass an empty string.
        /// </summary>
        public static Echo.Configuration.IConfigurationRequestor ResolveWelrolorStartupAssistantConfigurationSenderNullLogger(ServerOptions serverOptions, string localIP)
        {
            List<string> lstRoutingKeys = new List<string>();
            lstRoutingKeys.Add("Echo.Messages.Config.Responses.#");
            string sessionID = localIP;
            Echo.MessageProcessor.RabbitMQ configRabbitMQsub = new Echo.MessageProcessor.RabbitMQ(serverOptions.ConfigurationServer, "echo_configuration", "topic", lstRoutingKeys, serverOptions.ConfigurationServerPassword, 5000, false, true, sessionID);
            ITracer logger = new NullLogger();
            return new RabbitMQConfigurationSender(logger, configRabbitMQsub, new Echo.MessageSerializerDeserializer.RabbitMQ());
        }
    }
}
