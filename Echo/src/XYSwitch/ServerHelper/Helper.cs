/*
 * Builds XY switch Requestor and Listener instances wired to a RabbitMQ message processor on the
 * "echo_xyswitch" exchange, with the server address and password taken from ServerOptions. The
 * overloads differ in the tracer they use and in the routing-key patterns the listener binds.
 */
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using Echo.XYSwitch.Listener;
using Echo.XYSwitch.Requestor;
using System.Collections.Generic;

namespace Echo.XYSwitch.ServerHelper
{
    public class Helper
    {
        public static Requestor.Requestor ResolveXYSwitchRequestor(ITracer logger, ServerOptions cmdLineOptions)
        {
            List<string> routingKeys = new List<string>();
            // "#" matches any remaining dot-separated words, so the requestor receives every type
            // under the Responses namespace.
            routingKeys.Add("Echo.Messages.XYSwitch.Responses.#");

            IMessageProcessor processor = new MessageProcessor.RabbitMQ(cmdLineOptions.XYSwitchServer, "echo_xyswitch", "topic", routingKeys, cmdLineOptions.XYSwitchServerPassword);

            return new Requestor.Requestor(logger, processor, new MessageSerializerDeserializer.RabbitMQ());


        }

        /// <summary>
        /// Uses a NullLogger, so nothing is traced.
        /// </summary>
        public static Requestor.Requestor ResolveXYSwitchRequestorNullLogger(ServerOptions cmdLineOptions)
        {
            return ResolveXYSwitchRequestor(new NullLogger(), cmdLineOptions);
        }

        public static Listener.Listener ResolveXYSwitchListener(ServerOptions cmdLineOptions, string routingKey)
        {
            List<string> keys = new List<string>();
            keys.Add(routingKey);
            return ResolveXYSwitchListener(cmdLineOptions, keys);
        }

        public static Listener.Listener ResolveXYSwitchListener(ServerOptions cmdLineOptions, List<string> routingKeys)
        {
            // With no tracer given, the listener logs to the RabbitMQ logging server named in the
            // options.
            return ResolveXYSwitchListener(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword), cmdLineOptions, routingKeys);
        }

        public static Listener.Listener ResolveXYSwitchListener(ITracer logger, ServerOptions cmdLineOptions, List<string> routingKeys)
        {
            IMessageProcessor processor = new MessageProcessor.RabbitMQ(cmdLineOptions.XYSwitchServer, "echo_xyswitch", "topic", routingKeys, cmdLineOptions.XYSwitchServerPassword);

            return new Listener.Listener(logger, processor, new MessageSerializerDeserializer.RabbitMQ());
        }

        /// <summary>
        /// The default pattern Echo.Messages.XYSwitch.# covers responses as well as requests.
        /// </summary>
        public static Listener.Listener ResolveXYSwitchListenerNullLogger(ServerOptions cmdLineOptions)
        {
            return ResolveXYSwitchListener(new NullLogger(), cmdLineOptions, new List<string>() { "Echo.Messages.XYSwitch.#" });
        }

        public static Listener.Listener ResolveXYSwitchListener(ITracer logger, ServerOptions cmdLineOptions)
        {
            return ResolveXYSwitchListener(logger, cmdLineOptions, new List<string>() { "Echo.Messages.XYSwitch.#" });
        }
    }
}
