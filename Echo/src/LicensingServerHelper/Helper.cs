/*
 * Builds licensing Listener and Requestor objects that talk over a topic exchange named
 * "licensing" on the RabbitMQ server. Each public method picks a tracer: either one that ships
 * trace output to the logging server, or a NullLogger. It then hands off to a private overload
 * that creates the message processor and serializer. Both sides use the same exchange name and
 * type. The listener binds to request and fanout keys, and the requestor binds only to response
 * keys, so requests and replies travel in opposite directions.
 */
using Echo.Licensing.Listener;
using Echo.Licensing.Requestor;
using Echo.Tracing;
using Echo.Utilities;
using System.Collections.Generic;

namespace Echo.LicensingServerHelper
{
	public class Helper
	{
		public static Listener ResolveLicensingListener(ServerOptions serverOptions)
		{
			// Logging server address and password both come from the caller's ServerOptions.
			ITracer tracer = new TraceRabbitMQ(serverOptions.LoggingServer, "zenrolio_logging", serverOptions.LoggingServerPassword);
			return ResolveLicensingListener(tracer, serverOptions);
		}

		public static Listener ResolveLicensingListenerNullLogger(ServerOptions serverOptions)
		{
			ITracer tracer = new NullLogger();
			return ResolveLicensingListener(tracer, serverOptions);
		}

		private static Listener ResolveLicensingListener(ITracer tracer, ServerOptions cmdLineOptions)
		{
			List<string> list = new List<string>();
			// In topic matching, "#" matches zero or more dot-separated words, so every message
			// under Requests or Fanout reaches the listener.
			list.Add("Echo.Messages.Licensing.Requests.#");
			list.Add("Echo.Messages.Licensing.Fanout.#");
			List<string> bindingKeysToUse = list;
			Echo.MessageProcessor.RabbitMQ messageProcessor = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "licensing", "topic", bindingKeysToUse, cmdLineOptions.RabbitServerPassword, 30000, false, true, string.Empty);
			Echo.MessageSerializerDeserializer.RabbitMQ msgSerDes = new Echo.MessageSerializerDeserializer.RabbitMQ();
			return new Listener(tracer, messageProcessor, msgSerDes);
		}

		public static Requestor ResolveLicensingRequestor(ServerOptions serverOptions)
		{
			ITracer tracer = new TraceRabbitMQ(serverOptions.LoggingServer, "zenrolio_logging", serverOptions.LoggingServerPassword);
			return ResolveLicensingRequestor(tracer, serverOptions);
		}

		public static Requestor ResolveLicensingRequestorNullLogger(ServerOptions serverOptions)
		{
			ITracer tracer = new NullLogger();
			return ResolveLicensingRequestor(tracer, serverOptions);
		}

		private static Requestor ResolveLicensingRequestor(ITracer tracer, ServerOptions cmdLineOptions)
		{
			List<string> list = new List<string>();
			// The requestor receives only responses, never the requests it publishes itself.
			list.Add("Echo.Messages.Licensing.Responses.#");
			List<string> bindingKeysToUse = list;
			Echo.MessageProcessor.RabbitMQ messageProcessor = new Echo.MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "licensing", "topic", bindingKeysToUse, cmdLineOptions.RabbitServerPassword, 30000, false, true, string.Empty);
			Echo.MessageSerializerDeserializer.RabbitMQ msgSerDes = new Echo.MessageSerializerDeserializer.RabbitMQ();
			return new Requestor(tracer, messageProcessor, msgSerDes);
		}
	}
}
