/*
 * Builds OLED-display sender and listener objects that talk over one RabbitMQ topic exchange,
 * "echo_oled", using the server address and password from ServerOptions. The overloads without a
 * tracer create a TraceRabbitMQ on the logging server and forward to the overload that takes one.
 * Every path therefore ends in the same construction: a MessageProcessor.RabbitMQ plus a fresh
 * RabbitMQ serializer. The sender binds to the OLED response pattern, and the listener binds to
 * the request and fanout patterns, so the two sides consume opposite halves of the OLED traffic.
 */
using System.Collections.Generic;
using Echo.Utilities;
using Echo.Tracing;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;

namespace Echo.OLEDDisplay.RabbitMQ
{
    public class Helper
    {
        /// <summary>
        /// ResolveRabbitMQOLEDSender
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="cmdLineOptions"></param>
        /// <returns></returns>
        public static RabbitMQOLEDSender ResolveRabbitMQOLEDSender(ITracer logger, ServerOptions cmdLineOptions)
        {
            // The sender binds only to responses. In a topic exchange "#" matches zero or more
            // dot-separated words, so "Echo.Messages.OLED.Responses.A.B" is delivered here.
            var routingKeys = new List<string>();
            routingKeys.Add("Echo.Messages.OLED.Responses.#");

            // The sender and the listener below both log in with the OLED server's password.
            var rmx = new MessageProcessor.RabbitMQ(cmdLineOptions.OLEDServer, //Server Address
                                                             "echo_oled", //Exchange
                                                            "topic", //ExchangeType
                                                             routingKeys, // RoutingKeys
                                                             cmdLineOptions.OLEDServerPassword); //Password
            // Each call builds its own processor and serializer, so two calls give two independent
            // processor instances rather than one shared one.
            return new RabbitMQOLEDSender(logger, rmx, new MessageSerializerDeserializer.RabbitMQ());
        }

        public static RabbitMQOLEDSender ResolveRabbitMQOLEDSender(ServerOptions cmdLineOptions)
        {
            // The tracer logs through the logging server with the logging password, which is kept
            // apart from the OLED server credentials.
            return ResolveRabbitMQOLEDSender(new TraceRabbitMQ(cmdLineOptions.LoggingServer,
                                                                "zenrolio_logging",
                                                                cmdLineOptions.LoggingServerPassword), cmdLineOptions);
        }

        /// <summary>
        /// ResolveRabbitMQOLEDListener
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public static RabbitMQOLEDListener ResolveRabbitMQOLEDListener(ServerOptions options)
        {
            // These are the default listener bindings: OLED requests plus fanout messages. Pass a
            // custom list to the two-argument overload to listen on a different set.
            List<string> routingKeys = new List<string>() { "Echo.Messages.OLED.Requests.#","Echo.Messages.OLED.Fanout.#" };
            return ResolveRabbitMQOLEDListener(options, routingKeys);
        }

        public static RabbitMQOLEDListener ResolveRabbitMQOLEDListener(ServerOptions cmdLineOptions, List<string> routingKeys)
        {
            return ResolveRabbitMQOLEDListener(new TraceRabbitMQ(cmdLineOptions.LoggingServer,
                                                                "zenrolio_logging",
                                                                cmdLineOptions.LoggingServerPassword), cmdLineOptions, routingKeys);
        }

        /// <summary>
        /// This mirrors the sender construction except for the caller-supplied routing keys and the
        /// returned type.
        /// </summary>
        public static RabbitMQOLEDListener ResolveRabbitMQOLEDListener(ITracer logger, ServerOptions cmdLineOptions, List<string> routingKeys)
        {
            var rmx = new MessageProcessor.RabbitMQ(cmdLineOptions.OLEDServer, //Server Address
                                                             "echo_oled", //Exchange
                                                            "topic", //ExchangeType
                                                             routingKeys, // RoutingKeys
                                                             cmdLineOptions.OLEDServerPassword); //Password
            return new RabbitMQOLEDListener(logger, rmx, new MessageSerializerDeserializer.RabbitMQ());
        }
    }
}
