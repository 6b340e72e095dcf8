/*
 * Wires the tag services to the RabbitMQ server named in ServerOptions, all on the topic exchange
 * "tag_repository". Logging goes through a TraceRabbitMQ on the logging server except in the
 * client and mock resolvers. Each resolver picks routing patterns for its role: the repository
 * consumes tag requests, the requestor consumes tag responses, and both sync variants consume tag
 * fanout messages. ResolveTagsSync is the full variant: it also builds its own TagsRequestor, a
 * configuration listener and sender, and an auth token. One call therefore creates several
 * separate processor instances. ResolveTagsSyncClient builds a TagsSync from only a processor and
 * a serializer.
 */
using System.Collections.Generic;
using Echo.Utilities;
using Echo.Tracing;
using Echo.Tags;
using Echo.Tags.Requestor;
using Echo.TagsSync;
using Echo.ConfigurationServerHelper;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;

namespace Echo.TagsServerHelper
{
    public static class Helper
    {
        /// <summary>
        /// ResolveTagRepository
        /// </summary>
        /// <param name="cmdLineOptions"></param>
        /// <returns></returns>
        public static TagRepository ResolveTagRepository(ServerOptions cmdLineOptions)
        {
            // The repository binds to requests, the counterpart of the requestor's response
            // binding below, and both share one exchange.
            var routingKeys = new List<string>();
            routingKeys.Add("Echo.Messages.Tags.Requests.#");

            var routingCfg = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "tag_repository", "topic", routingKeys, cmdLineOptions.RabbitServerPassword);
            return new TagRepository(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword),
                                     routingCfg,
                                     new MessageSerializerDeserializer.RabbitMQ());
        }

        /// <summary>
        /// ResolveTagsRequestor
        /// </summary>
        /// <param name="cmdLineOptions"></param>
        /// <returns></returns>
        public static TagsRequestor ResolveTagsRequestor(ServerOptions cmdLineOptions)
        {
            var routingKeys = new List<string>();
            routingKeys.Add("Echo.Messages.Tags.Responses.#");

            // This uses the same exchange, server and password as the repository; only the routing
            // key differs. Requests and responses therefore travel on one exchange, separated by
            // key.
            var routingCfg = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "tag_repository", "topic", routingKeys, cmdLineOptions.RabbitServerPassword);
            return new TagsRequestor(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword),
                                   routingCfg, new MessageSerializerDeserializer.RabbitMQ());
        }

        /// <summary>
        /// ResolveTagsSync
        /// </summary>
        /// <param name="cmdLineOptions"></param>
        /// <returns></returns>
        public static TagsSync.TagsSync ResolveTagsSync(ServerOptions cmdLineOptions)
        {
            var routingKeys = new List<string>();
            routingKeys.Add("Echo.Messages.Tags.Fanout.#");
            // An explicit token from the options wins. When that token is null or empty, a default
            // service-user token is derived from the configuration server address. For example,
            // ConfigurationServerAuthToken = "" takes the default, while any non-empty value
            // passes through unchanged.
            var authToken = string.IsNullOrEmpty(cmdLineOptions.ConfigurationServerAuthToken) ? DefaultUserConfiguration.Defaults.ServiceUserEncryptedAuthToken(cmdLineOptions.ConfigurationServer) : cmdLineOptions.ConfigurationServerAuthToken;

            var rmx = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "tag_repository", "topic",
                                                    routingKeys, cmdLineOptions.RabbitServerPassword);
            // ResolveTagsRequestor is called here, so this TagsSync gets its own requestor with
            // its own processor and tracer.
            return new TagsSync.TagsSync(new TraceRabbitMQ(cmdLineOptions.LoggingServer, "zenrolio_logging", cmdLineOptions.LoggingServerPassword),
                            rmx,
                            new MessageSerializerDeserializer.RabbitMQ(),
                            ResolveTagsRequestor(cmdLineOptions), 
                            Echo.ConfigurationServerHelper.Helper.ResolveConfigurationListenerNullLogger(cmdLineOptions, false),
                            Echo.ConfigurationServerHelper.Helper.ResolveConfigurationSenderNullLogger(cmdLineOptions),
                            authToken);
        }

        /// <summary>
        /// ResolveTagsSyncClient
        /// </summary>
        /// <param name="cmdLineOptions"></param>
        /// <returns></returns>
        public static TagsSync.TagsSync ResolveTagsSyncClient(ServerOptions cmdLineOptions)
        {
            var routingKeys = new List<string>();
            routingKeys.Add("Echo.Messages.Tags.Fanout.#");

            var rmx = new MessageProcessor.RabbitMQ(cmdLineOptions.RabbitServer, "tag_repository", "topic",
                                                    routingKeys, cmdLineOptions.RabbitServerPassword);
            // In the client variant no tracer, requestor, configuration objects or token are
            // passed, only the fanout-bound processor and a serializer.
            return new TagsSync.TagsSync(rmx, new MessageSerializerDeserializer.RabbitMQ());
        }

        public static TagsRequestor ResolveMockTagsRequestor(ServerOptions cmdLineOptions)
        {
           // No processor or serializer is given, and logging goes to an NLogWriter named
           // "MockRequestor" instead of the logging server.
           return new TagsRequestor( new NLogWriter("MockRequestor"), null, null);
        }
    }
}
