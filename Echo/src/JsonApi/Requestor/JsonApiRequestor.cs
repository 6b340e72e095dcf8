/*
 * Client side of the JSON API. Each request goes through a RabbitHandler via DoRequestAsync, which
 * returns a task for the typed response, and each async method has a Sync twin that waits on that
 * task through AsyncHelper.RunSync. Unlike the listener, the constructor subscribes to nothing.
 * Dispose releases the handler.
 */
namespace Echo.JsonApi.Requestor
{
    using static Echo.Extensions.Utilities;
    using Echo.Messages.JsonApi.Requests;
    using Echo.Messages.JsonApi.Responses;
    using Echo.MessageProcessor;
    using Echo.MessageSerializerDeserializer;
    using Echo.Messages;
    using Echo.Tracing;
    using Echo.Utilities;
    using System;
    using System.Threading.Tasks;

    public class JsonApiRequestor : IDisposable
    {
        private RabbitHandler _rabbitHandler;
        private bool _disposed;

        public JsonApiRequestor(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            this._rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
        }

        /// <summary>
        /// All three requests pass the same fixed 0 and 30000 to DoRequestAsync, so a change to one
        /// call's values affects only that request type.
        /// </summary>
        public Task<EnableRS232Response> EnableRS232(EnableRS232Request requst)
        {
            return this._rabbitHandler.DoRequestAsync<EnableRS232Request, EnableRS232Response>(requst, 0, 30000);
        }

        public Task<EnableTcpResponse> EnableTcp(EnableTcpRequest request)
        {
            return this._rabbitHandler.DoRequestAsync<EnableTcpRequest, EnableTcpResponse>(request, 0, 30000);
        }

        public Task<GetStatusResponse> GetStatus(GetStatusRequest request)
        {
            return this._rabbitHandler.DoRequestAsync<GetStatusRequest, GetStatusResponse>(request, 0, 30000);
        }

        /// <summary>
        /// Returns the response of the async call through AsyncHelper.RunSync, so the calling
        /// thread waits for the reply instead of getting a task.
        /// </summary>
        public EnableRS232Response EnableRS232Sync(EnableRS232Request request)
        {
            return AsyncHelper.RunSync(() => this.EnableRS232(request));
        }

        public EnableTcpResponse EnableTcpSync(EnableTcpRequest request)
        {
            return AsyncHelper.RunSync(() => this.EnableTcp(request));
        }

        public GetStatusResponse GetStatusSync(GetStatusRequest request)
        {
            return AsyncHelper.RunSync(() => this.GetStatus(request));
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~JsonApiRequestor()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// After Dispose(true) the handler field is null, so requests must be made before disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing && this._rabbitHandler != null)
            {
                this._rabbitHandler.Dispose();
                this._rabbitHandler = null;
            }

            this._disposed = true;
        }
    }
}
