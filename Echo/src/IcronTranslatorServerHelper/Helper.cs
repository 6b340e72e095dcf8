using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Utilities;
using System;
using System.Collections.Generic;
using Echo.Icron.Requestor;
using Echo.IcronTranslatorServer;
using Echo.Tracing;

namespace Echo.IcronTranslatorServerHelper
{
    /// <summary>
    /// Builds translator and requestor instances wired to the "icron_translator" topic exchange.
    /// </summary>
    public static class Helper
    {
        public static SingleCommandTranslator ResolveSingleCommandTranslator(ServerOptions cmdLineOptions)
        {
            // Resolve Single Command Translatort server
            // Set the Rabbit routing keys to include the command requests.
            // The Rabbit Server expects this to be a list, but the data request is always the same so we don't need a list here.

            List<string> routingKeysList = new List<string>();
            // The server binds to requests and requestors bind to responses. The two must stay
            // opposite, or replies go back to the sender.
            routingKeysList.Add("Echo.Messages.Icron.Requests.#");
            MessageProcessor.RabbitMQ messageProcessorSingle = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "icron_translator", "topic", routingKeysList, cmdLineOptions.RabbitServerPassword);

            // The logs go to the logging server through the "zenrolio_logging" exchange, separate
            // from the command broker.
            return new SingleCommandTranslator(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword),
                    messageProcessorSingle, new MessageProcessor.Icron(), new MessageSerializerDeserializer.RabbitMQ(), new MessageSerializerDeserializer.Icron());
        }

        /// <summary>
        /// Use this where the caller wants no tracing at all.
        /// </summary>
        public static ITranslatorRequestor ResolveCommandRequestorNullLogger(ServerOptions cmdLineOptions)
        {
            return ResolveCommandRequestor(new NullLogger(), cmdLineOptions);
        }

        public static ITranslatorRequestor ResolveCommandRequestor(ITracer logger, ServerOptions cmdLineOptions)
        {
            // Resolve Requestor
            // Set the Rabbit routing keys to include the response messages.
            // The Rabbit Server expects this to be a list, but the data request is always the same so we don't need a list here.

            List<string> routingKeysList = new List<string>();
            // The "#" wildcard matches every response type under this prefix, including nested
            // keys.
            routingKeysList.Add("Echo.Messages.Icron.Responses.#");


            MessageProcessor.RabbitMQ messageProcessorSingle = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "icron_translator", "topic", routingKeysList, cmdLineOptions.RabbitServerPassword);

            return new TranslatorRequestor(logger, new MessageSerializerDeserializer.RabbitMQ(), messageProcessorSingle);
        }


        /// <summary>
        /// This is the same as the logger overload except that tracing goes to the logging server.
        /// </summary>
        public static ITranslatorRequestor ResolveCommandRequestor(ServerOptions cmdLineOptions)
        {
            // Resolve Requestor
            // Set the Rabbit routing keys to include the response messages.
            // The Rabbit Server expects this to be a list, but the data request is always the same so we don't need a list here.

            List<string> routingKeysList = new List<string>();
            routingKeysList.Add("Echo.Messages.Icron.Responses.#");


            MessageProcessor.RabbitMQ messageProcessorSingle = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "icron_translator", "topic", routingKeysList, cmdLineOptions.RabbitServerPassword);

            return new TranslatorRequestor(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword),
                    new MessageSerializerDeserializer.RabbitMQ(), messageProcessorSingle);
        }


        /// <summary>
        /// Offline mode touches no broker. The mock gets an empty name and null collaborators.
        /// </summary>
        public static ITranslatorRequestor ResolveOfflineCommandRequestor()
        {
            return new MockTranslatorRequestor(string.Empty, new NLogWriter("MockRequestor"), null, null);
        }

    }
}
