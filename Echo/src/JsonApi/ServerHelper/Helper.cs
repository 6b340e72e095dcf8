/*
 * Factory methods that connect JsonApiRequestor and JsonApiListener objects to RabbitMQ. They use
 * the JsonApiServer address and password from ServerOptions, the "echo_jsonAPI" topic exchange,
 * SSL on and a 30000 timeout. Requestors bind to the JSON API response keys. The listener
 * overloads differ in tracer and routing keys, and all of them end in the three-argument
 * ResolveJsonApiListener that builds the processor.
 */
namespace Echo.JsonApi.ServerHelper
{
    using System.Collections.Generic;
    using Echo.JsonApi.Listener;
    using Echo.JsonApi.Requestor;
    using Echo.MessageProcessor;
    using Echo.MessageSerializerDeserializer;
    using Echo.Tracing;
    using Echo.Utilities;

    public class Helper
    {
        public static JsonApiRequestor ResolveJsonApiRequestor(ITracer logger, ServerOptions cmdLineOptions)
        {
            List<string> routingKeysList = new List<string>();
            routingKeysList.Add("Echo.Messages.JsonApi.Responses.#");
            // Only the response pattern is bound, so this requestor receives replies but not
            // requests published under other JsonApi keys.
            Echo.MessageProcessor.RabbitMQ messageProcessor = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.JsonApiServer, "echo_jsonAPI", "topic", routingKeysList, cmdLineOptions.JsonApiServerPassword, 30000, false, true, string.Empty);
            return new JsonApiRequestor(logger, messageProcessor, new Echo.MessageSerializerDeserializer.RabbitMQ());
        }

        public static JsonApiRequestor ResolveJsonApiRequestorNullLogger(ServerOptions cmdLineOptions)
        {
            return Helper.ResolveJsonApiRequestor(new NullLogger(), cmdLineOptions);
        }

        /// <summary>
        /// Wraps the single routing key in a list for the list overload, which then supplies a
        /// tracer.
        /// </summary>
        public static JsonApiListener ResolveJsonApiListener(ServerOptions cmdLineOptions, string routingKey)
        {
            List<string> routingKeysList = new List<string>();
            routingKeysList.Add(routingKey);
            return ResolveJsonApiListener(cmdLineOptions, routingKeysList);
        }

        public static JsonApiListener ResolveJsonApiListener(ServerOptions cmdLineOptions, List<string> routingKeys)
        {
            // With no tracer given, a TraceRabbitMQ tracer is built from the LoggingServer address
            // and password instead of using a NullLogger.
            return ResolveJsonApiListener(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword), cmdLineOptions, routingKeys);
        }

        public static JsonApiListener ResolveJsonApiListener(ITracer logger, ServerOptions cmdLineOptions, List<string> routingKeys)
        {
            Echo.MessageProcessor.RabbitMQ messageProcessor = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.JsonApiServer, "echo_jsonAPI", "topic", routingKeys, cmdLineOptions.JsonApiServerPassword, 30000, false, true, string.Empty);
            return new JsonApiListener(logger, messageProcessor, new Echo.MessageSerializerDeserializer.RabbitMQ());
        }

        public static JsonApiListener ResolveJsonApiListenerNullLogger(ServerOptions cmdLineOptions)
        {
            // The default pattern "Echo.Messages.JsonApi.#" matches every key under JsonApi, so
            // this listener binds to responses as well as requests.
            return Helper.ResolveJsonApiListener(new NullLogger(), cmdLineOptions, new List<string>() { "Echo.Messages.JsonApi.#" });
        }

        public static JsonApiListener ResolveJsonApiListener(ITracer logger, ServerOptions cmdLineOptions)
        {
            return Helper.ResolveJsonApiListener(logger, cmdLineOptions, new List<string>() { "Echo.Messages.JsonApi.#" });
        }
    }
}
