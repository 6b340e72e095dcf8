/*
 * Wires the IxtaRio translator servers and their clients to the "ixtario_translator" topic
 * exchange from command-line options. The single-command translator consumes request keys from
 * RabbitServer and is given a processor for the IxtaRio API server. The aggregate translator
 * consumes aggregate request keys on the same exchange name and receives an ITranslatorRequestor
 * from its caller, so a requestor must be resolved before the aggregate translator is built. The
 * command requestors connect to IxtaRioTranslatorServer and bind only to response keys, while
 * ResolveListener binds to IxtaRio event keys on RabbitServer. Every public resolver except
 * ResolveOfflineCommandRequestor constructs its own RabbitMQ processor objects on each call.
 */
namespace Echo.IxtaRioTranslatorServerHelper
{
    using System.Collections.Generic;

    using Echo.Configuration;
    using Echo.ConfigurationRabbitMQ;
    using Echo.IcronTranslatorServerHelper;
    using Echo.Interprocess.Requestor;
    using Echo.Interprocess.ServerHelper;
    using Echo.MessageProcessor;
    using Echo.MessageSerializerDeserializer;
    using Echo.Tracing;
    using Echo.Utilities;
    using Echo.IxtaRio.Translator;
    using Echo.IxtaRio.Requestor;

    public static class Helper
    {
        public static IxtaRioTranslatorServer.SingleCommandTranslator ResolveSingleCommandTranslator(
            ServerOptions cmdLineOptions,
            Requestor interprocessRequestor,
            ITracer tracer)
        {
            // In these topic bindings, '#' matches zero or more dot-separated words. A key such as
            // Echo.Messages.Requests.Join matches the second entry, while
            // Echo.Messages.Aggregate.Requests.Join matches neither, because its third word is
            // Aggregate; it matches the aggregate translator's bindings instead.
            List<string> bindingList = new List<string>();
            bindingList.Add("Echo.Messages.IxtaRio.Requests.#");
            bindingList.Add("Echo.Messages.Requests.#");

            // A null or empty auth token option falls back to the default service-user token
            // derived from ConfigurationServer. Any non-empty value is used as given, with no
            // check here.
            string encryptedAuthToken = string.IsNullOrEmpty(cmdLineOptions.ConfigurationServerAuthToken)
                                            ? DefaultUserConfiguration.Defaults.ServiceUserEncryptedAuthToken(cmdLineOptions.ConfigurationServer)
                                            : cmdLineOptions.ConfigurationServerAuthToken;

            // Binds to the "ixtario_translator" exchange as type "topic". The wildcard keys
            // above only match under topic routing, so changing the type changes what this
            // translator receives.
            var rmq = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "ixtario_translator", "topic", bindingList, cmdLineOptions.RabbitServerPassword);
            // The translator is given two serializers, one for broker messages and one for the
            // IxtaRio side, plus an IxtaRio processor built from IxtaRioAPIServer and
            // IxtaRioAPIPort. The interprocess requestor comes from the caller rather than from
            // ResovleInterprocessRequestor.
            return new IxtaRioTranslatorServer.SingleCommandTranslator(
                tracer,
                rmq,
                new Echo.MessageProcessor.IxtaRio(tracer, cmdLineOptions.IxtaRioAPIServer, cmdLineOptions.IxtaRioAPIPort),
                new Echo.MessageSerializerDeserializer.RabbitMQ(),
                new Echo.MessageSerializerDeserializer.IxtaRio(),
                ResolveConfigurationSender(cmdLineOptions),
                interprocessRequestor,
                encryptedAuthToken);
        }

        public static IxtaRioTranslatorServer.AggregateCommandTranslator ResolveAggregateCommandTranslator(
            ServerOptions cmdLineOptions,
            ITracer tracer,
            Echo.Messages.GlobalSettings.Settings globalSettings,
            ITranslatorRequestor singleTranslator)
        {
            List<string> bindingList = new List<string>();
            bindingList.Add("Echo.Messages.Aggregate.Requests.#");
            // This key has no wildcard, so it matches only the exact routing key
            // Echo.Messages.Config.DisplayArrayLayoutObject and not any key beneath it.
            bindingList.Add("Echo.Messages.Config.DisplayArrayLayoutObject");

            // Uses the same token fallback as the single-command translator. The two are computed
            // separately, so a change to one must be mirrored in the other.
            string encryptedAuthToken = string.IsNullOrEmpty(cmdLineOptions.ConfigurationServerAuthToken)
                                            ? DefaultUserConfiguration.Defaults.ServiceUserEncryptedAuthToken(cmdLineOptions.ConfigurationServer)
                                            : cmdLineOptions.ConfigurationServerAuthToken;

            var rmq = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "ixtario_translator", "topic", bindingList, cmdLineOptions.RabbitServerPassword);
            // ResolveListener is called here without a logger, so building the aggregate
            // translator also creates a TraceRabbitMQ tracer on LoggingServer. Only the tracer,
            // globalSettings and singleTranslator come from the caller; every other collaborator
            // is resolved from the options.
            return new IxtaRioTranslatorServer.AggregateCommandTranslator(
                tracer,
                globalSettings,
                new Echo.MessageSerializerDeserializer.RabbitMQ(),
                new Echo.MessageSerializerDeserializer.IxtaRio(),
                rmq,
                ResolveListener(cmdLineOptions),
                singleTranslator,
                ResolveConfigurationListener(cmdLineOptions),
                ResolveConfigurationSender(cmdLineOptions),
                ResolveIcronSender(cmdLineOptions),
                encryptedAuthToken);
        }

        /// <summary>
        /// Delegates to the configuration helper's NullLogger variant, so the tracer passed to the
        /// public resolvers is not handed to it.
        /// </summary>
        private static RabbitMQConfigurationListener ResolveConfigurationListener(ServerOptions cmdLineOptions)
        {
            return ConfigurationServerHelper.Helper.ResolveConfigurationListenerNullLogger(cmdLineOptions);
        }

        private static IConfigurationRequestor ResolveConfigurationSender(ServerOptions cmdLineOptions)
        {
            return ConfigurationServerHelper.Helper.ResolveConfigurationSenderNullLogger(cmdLineOptions);
        }

        /// <summary>
        /// Builds a redundant interprocess requestor under the name "SingleCommandTranslator".
        /// ResolveSingleCommandTranslator takes its requestor as a parameter instead of calling
        /// this.
        /// </summary>
        private static Requestor ResovleInterprocessRequestor(ServerOptions cmdLineOptions)
        {
            return Interprocess.ServerHelper.Helper.ResolveRedundantRequestorNullLogger(cmdLineOptions, "SingleCommandTranslator", true);
        }

        /// <summary>
        /// The type is fully qualified because Echo.IxtaRio.Requestor, imported above, declares an
        /// interface with the same name ITranslatorRequestor; this one comes from
        /// Echo.Icron.Requestor.
        /// </summary>
        private static Echo.Icron.Requestor.ITranslatorRequestor ResolveIcronSender(ServerOptions cmdLineOptions)
        {
            return IcronTranslatorServerHelper.Helper.ResolveCommandRequestorNullLogger(cmdLineOptions);
        }

        /// <summary>
        /// Client side of the translator. It connects to IxtaRioTranslatorServer rather than
        /// RabbitServer, so the two options must point at the same broker for requests to reach the
        /// translators built above.
        /// </summary>
        public static ITranslatorRequestor ResolveCommandRequestor(
            ServerOptions cmdLineOptions,
            ITracer logger = null)
        {
            List<string> translatorResponseBinding = new List<string>();
            translatorResponseBinding.Add("Echo.Messages.Responses.#");

            // The aggregate client's binding also includes Echo.Messages.Responses.#, so a plain
            // response key matches both this processor and rmq above.
            List<string> aggregateTranslatorResponseBinding = new List<string>();
            aggregateTranslatorResponseBinding.Add("Echo.Messages.Aggregate.Responses.#");
            aggregateTranslatorResponseBinding.Add("Echo.Messages.Responses.#");

            // Both processors use IxtaRioTranslatorServer and its password, not RabbitServer, and
            // differ only in their binding lists.
            var rmq = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.IxtaRioTranslatorServer, "ixtario_translator", "topic", translatorResponseBinding, cmdLineOptions.IxtaRioTranslatorServerPassword);
            var agRmq = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.IxtaRioTranslatorServer, "ixtario_translator", "topic", aggregateTranslatorResponseBinding, cmdLineOptions.IxtaRioTranslatorServerPassword);

            // A null logger is replaced by a broker-backed tracer on "zenrolio_logging", which
            // needs LoggingServer and its password to be set.
            if (logger == null)
            {
                logger = new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword);
            }

            // The server address is passed again as the requestor's first argument, followed by
            // the serializer and the two processors in the order single, then aggregate.
            return new TranslatorRequestor(
                                    cmdLineOptions.IxtaRioTranslatorServer,
                                    logger,
                                    new Echo.MessageSerializerDeserializer.RabbitMQ(),
                                    rmq,
                                    agRmq);
        }

        /// <summary>
        /// Builds the same requestor as ResolveCommandRequestor but with a Tracing.NullLogger, so
        /// the LoggingServer options are not read.
        /// </summary>
        public static ITranslatorRequestor ResolveCommandRequestorNullLogger(ServerOptions serverOptions)
        {
            List<string> translatorResponseBinding = new List<string>();
            translatorResponseBinding.Add("Echo.Messages.Responses.#");

            List<string> aggregateTranslatorResponseBinding = new List<string>();
            aggregateTranslatorResponseBinding.Add("Echo.Messages.Aggregate.Responses.#");
            aggregateTranslatorResponseBinding.Add("Echo.Messages.Responses.#");

            var rmq = new Echo.MessageProcessor.RabbitMQ(serverOptions.IxtaRioTranslatorServer, "ixtario_translator", "topic", translatorResponseBinding, serverOptions.IxtaRioTranslatorServerPassword);
            var agRmq = new Echo.MessageProcessor.RabbitMQ(serverOptions.IxtaRioTranslatorServer, "ixtario_translator", "topic", aggregateTranslatorResponseBinding, serverOptions.IxtaRioTranslatorServerPassword);

            return new TranslatorRequestor(
                                    serverOptions.IxtaRioTranslatorServer,
                                    new Tracing.NullLogger(),
                                    new Echo.MessageSerializerDeserializer.RabbitMQ(),
                                    rmq,
                                    agRmq);
        }

        /// <summary>
        /// No server address, serializer or processors are supplied to this offline requestor, so
        /// nothing here connects to a broker; logging goes through an NLogWriter named
        /// MockRequestor.
        /// </summary>
        public static ITranslatorRequestor ResolveOfflineCommandRequestor()
        {
            return new MockTranslatorRequestor(
                                            string.Empty,
                            new NLogWriter("MockRequestor"),
                            null,
                            null,
                            null);
        }

        /// <summary>
        /// Event listener on the shared RabbitServer. "Echo.Messages.IxtaRio.#" already matches
        /// every key under "Echo.Messages.IxtaRio.Fanout", so those messages arrive through
        /// either binding.
        /// </summary>
        public static Listener ResolveListener(
            ServerOptions options,
            ITracer logger = null)
        {
            List<string> bindingList = new List<string>
                                           {
                                               "Echo.Messages.IxtaRio.#",
                                               "Echo.Messages.IxtaRio.Fanout.#"
                                           };

            // Built on RabbitServer, the same broker the translators consume from, unlike the
            // command requestors, which use IxtaRioTranslatorServer.
            var rmq = new Echo.MessageProcessor.RabbitMQ(options.RabbitServer, "ixtario_translator", "topic", bindingList, options.RabbitServerPassword);

            // Same fallback as in ResolveCommandRequestor. This branch always runs when the
            // aggregate translator is resolved, since that call passes no logger.
            if (logger == null)
            {
                logger = new TraceRabbitMQ(options.LoggingServer, "zenrolio_logging", options.LoggingServerPassword);
            }

            return new Listener(logger, rmq, new Echo.MessageSerializerDeserializer.RabbitMQ());
        }
    }
}
