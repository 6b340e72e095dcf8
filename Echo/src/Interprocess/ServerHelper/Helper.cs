/*
 * Builds interprocess Listener and Requestor objects that talk over RabbitMQ. Each one gets a new
 * Echo.MessageProcessor.RabbitMQ on the "echo_interprocess" topic exchange and a new RabbitMQ
 * serializer. Listeners bind to request and fanout routing patterns, and requestors bind to
 * response patterns, for both the Interprocess and Redundancy message families. The overloads
 * differ only in the tracer, the routing keys bound, the connection timeout, the SSL flag and the
 * local address. Most of them funnel into two core builders, one for each role.
 */
namespace Echo.Interprocess.ServerHelper
{
    using Echo.Tracing;
    using Echo.Interprocess.Listener;
    using Echo.Utilities;
    using System.Collections.Generic;
    using Echo.MessageProcessor;
    using Echo.MessageSerializerDeserializer;
    using Echo.Interprocess.Requestor;

    public class Helper
    {
        /// <summary>
        /// Core listener builder. The caller's routing keys go straight to the processor, with a
        /// fixed 30000 connection timeout and an empty string as the last argument.
        /// </summary>
        public static Listener ResolveListener(ITracer logger, ServerOptions cmdLineOptions, List<string> routingKeysList, string id, bool useSSL = true, bool server = false)
        {
            var messageProcessor = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "echo_interprocess", "topic", routingKeysList, cmdLineOptions.RabbitServerPassword, 30000, false, useSSL, string.Empty);

            return new Listener(logger, messageProcessor, new Echo.MessageSerializerDeserializer.RabbitMQ(), id, server);
        }

        public static Listener ResolveListenerNullLogger(ServerOptions cmdLineOptions, string id, bool useSSL = true, bool server = false)
        {
            return Helper.ResolveListener(new NullLogger(), cmdLineOptions, id, useSSL, server);
        }

        /// <summary>
        /// Makes the same call as ResolveListenerNullLogger, so both return a listener bound to the
        /// four default request and fanout patterns.
        /// </summary>
        public static Listener ResolveRedundantListenerNullLogger(ServerOptions cmdLineOptions, string id, bool useSSL = true, bool server = false)
        {
            return Helper.ResolveListener(new NullLogger(), cmdLineOptions, id, useSSL, server);
        }

        public static Listener ResolveListener(ITracer logger, ServerOptions cmdLineOptions, string id, bool useSSL = true, bool server = false)
        {
            List<string> routingKeysList = new List<string>();
            // In a topic exchange '#' matches zero or more dot-separated words, so each pattern
            // covers every routing key under its prefix, such as
            // Echo.Messages.Interprocess.Requests.X.Y.
            routingKeysList.Add("Echo.Messages.Interprocess.Requests.#");
            routingKeysList.Add("Echo.Messages.Interprocess.Fanout.#");
            routingKeysList.Add("Echo.Messages.Redundancy.Requests.#");
            routingKeysList.Add("Echo.Messages.Redundancy.Fanout.#");
            return Helper.ResolveListener(logger, cmdLineOptions, routingKeysList, id, useSSL, server);
        }

        /// <summary>
        /// Core requestor builder. Unlike the listener path, the timeout is supplied by the caller;
        /// the requestor overloads without an explicit timeout reach this method with 30000.
        /// </summary>
        public static Requestor ResolveRequestor(ITracer logger, ServerOptions serverOptions, List<string> routingKeysList, string id, int requestedConnectionTimeout, bool useSSL = true)
        {
            var messageProcessor = new Echo.MessageProcessor.RabbitMQ(serverOptions.RabbitServer, "echo_interprocess", "topic", routingKeysList, serverOptions.RabbitServerPassword, requestedConnectionTimeout, false, useSSL, string.Empty);
            return new Requestor(logger, messageProcessor, new Echo.MessageSerializerDeserializer.RabbitMQ(), id);
        }

        /// <summary>
        /// Builds its own processor instead of calling the core builder. Unlike the other requestor
        /// paths, it forces SSL on and passes localIP as the last processor argument where they
        /// pass an empty string.
        /// </summary>
        public static Requestor ResolveRequestorNullLogger(ServerOptions serverOptions, string localIP, string id, int requestedConnectionTimeout)
        {
            List<string> routingKeysList = new List<string>();
            routingKeysList.Add("Echo.Messages.Interprocess.Responses.#");
            routingKeysList.Add("Echo.Messages.Redundancy.Responses.#");
            var messageProcessor = new Echo.MessageProcessor.RabbitMQ(serverOptions.RabbitServer, "echo_interprocess", "topic", routingKeysList, serverOptions.RabbitServerPassword, requestedConnectionTimeout, false, true, localIP);
            return new Requestor(new NullLogger(), messageProcessor, new Echo.MessageSerializerDeserializer.RabbitMQ(), id);
        }

        public static Requestor ResolveRequestor(ITracer logger, ServerOptions serverOptions, List<string> routingKeysList, string id, bool useSSL = true)
        {
            return Helper.ResolveRequestor(logger, serverOptions, routingKeysList, id, 30000, useSSL);
        }

        public static Requestor ResolveRequestorNullLogger(ServerOptions serverOptions, string id, bool useSSL = true)
        {
            return Helper.ResolveRequestor(new NullLogger(), serverOptions, id, useSSL);
        }
        public static Requestor ResolveRequestorNullLogger(ServerOptions serverOptions, string id, int requestedConnectionTimeout, bool useSSL = true)
        {
            List<string> routingKeysList = new List<string>();
            routingKeysList.Add("Echo.Messages.Interprocess.Responses.#");
            routingKeysList.Add("Echo.Messages.Redundancy.Responses.#");
            return Helper.ResolveRequestor(new NullLogger(), serverOptions, routingKeysList, id, requestedConnectionTimeout, useSSL);
        }

        /// <summary>
        /// Makes the same call as the three-argument ResolveRequestorNullLogger, so it returns a
        /// requestor bound to the two default response patterns.
        /// </summary>
        public static Requestor ResolveRedundantRequestorNullLogger(ServerOptions serverOptions, string id, bool useSSL = true)
        {
            return Helper.ResolveRequestor(new NullLogger(), serverOptions, id, useSSL);
        }

        public static Requestor ResolveRequestor(ITracer logger, ServerOptions serverOptions, string id, bool useSSL = true)
        {
            // These default response patterns let requestors receive replies from both the
            // Interprocess and Redundancy families.
            List<string> routingKeysList = new List<string>();
            routingKeysList.Add("Echo.Messages.Interprocess.Responses.#");
            routingKeysList.Add("Echo.Messages.Redundancy.Responses.#");
            return Helper.ResolveRequestor(logger, serverOptions, routingKeysList, id, useSSL);
        }
    }
}
