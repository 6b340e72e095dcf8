using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Utilities;
using System.Collections.Generic;

namespace Echo.Global.Settings.ServerHelper
{
    /// <summary>
    /// Builds global settings listeners and requestors on the "echo_interprocess" topic exchange.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Resolve Abstract Echo Global Settings Listener
        /// </summary>
        /// <returns>Listener instance</returns>
        public static Listener.Listener ResolveListener(Tracing.ITracer logger, ServerOptions cmdLineOptions, List<string> routingKeysList, bool useSSL = true)
        {
            // The useSSL argument is passed as allowSelfSigned, so true means self-signed broker
            // certificates are accepted.
            MessageProcessor.RabbitMQ messageProcessorRabbitMQ = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "echo_interprocess", "topic", routingKeysList, cmdLineOptions.RabbitServerPassword, allowSelfSigned: useSSL);
            return new Listener.Listener(logger, messageProcessorRabbitMQ, new MessageSerializerDeserializer.RabbitMQ());
        }

        /// <summary>
        /// Resolve Abstract Echo Global Settings Listener
        /// </summary>
        /// <returns>Listener instance</returns>
        public static Listener.Listener ResolveListenerNullLogger(ServerOptions cmdLineOptions, bool useSSL = true)
        {
            // The three-argument overload is chosen here, so the default request and fanout keys
            // are used.
            return ResolveListener(new Tracing.NullLogger(), cmdLineOptions, useSSL);
        }

        /// <summary>
        /// Resolve Abstract Echo Global Settings Listener
        /// </summary>
        /// <returns>Listener instance</returns>
        public static Listener.Listener ResolveListener(Tracing.ITracer logger, ServerOptions cmdLineOptions, bool useSSL = true)
        {
            // Set the Rabbit routing keys to include the command requests.
            // The Rabbit Server expects this to be a list, but the data request is always the same so we don't need a list here.
            List<string> routingKeysList = new List<string>();
            // Listeners take both direct requests and fanout broadcasts. A requestor binds only to
            // responses.
            routingKeysList.Add("Echo.Messages.GlobalSettings.Requests.#");
            routingKeysList.Add("Echo.Messages.GlobalSettings.Fanout.#");

            return ResolveListener(logger, cmdLineOptions, routingKeysList, useSSL);
        }

        /// <summary>
        /// Resolve Echo Global Settings Requestor
        /// </summary>
        public static Global.Settings.Requestor.Requestor ResolveRequestor(Tracing.ITracer logger, ServerOptions cmdLineOptions, List<string> routingKeysList, bool useSSL = true)
        {
            MessageProcessor.RabbitMQ messageProcessorRabbitMQ = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "echo_interprocess", "topic", routingKeysList, cmdLineOptions.RabbitServerPassword, allowSelfSigned: useSSL);
            return new Global.Settings.Requestor.Requestor(logger, messageProcessorRabbitMQ, new MessageSerializerDeserializer.RabbitMQ());
        }

        /// <summary>
        /// Resolve Echo Global Settings Requestor
        /// </summary>
        public static Global.Settings.Requestor.Requestor ResolveRequestorNullLogger(ServerOptions cmdLineOptions, bool useSSL = true)
        {
            return ResolveRequestor(new Tracing.NullLogger(), cmdLineOptions, useSSL);
        }

        /// <summary>
        /// Resolve Echo Global Settings Requestor
        /// </summary>
        public static Global.Settings.Requestor.Requestor ResolveRequestor(Tracing.ITracer logger, ServerOptions cmdLineOptions, bool useSSL = true)
        {
            // Set the Rabbit routing keys to include the response messages.
            // The Rabbit Server expects this to be a list, but the data request is always the same so we don't need a list here.
            List<string> routingKeysList = new List<string>();
            // Requestors bind only to responses, so they never receive their own requests.
            routingKeysList.Add("Echo.Messages.GlobalSettings.Responses.#");
            return ResolveRequestor(logger, cmdLineOptions, routingKeysList, useSSL);
        }


        public static Global.Settings.Requestor.Mock.MockRequestor ResolveMockRequestor()
        {
            // The mock logs through NLog and touches no broker.
            return new Global.Settings.Requestor.Mock.MockRequestor(new Tracing.NLogWriter("MockRequestor"), true);
        }
    }
}
