/*
 * Receives JSON API requests through a RabbitHandler and turns each one into a .NET event carrying
 * the request data plus its ReplyTo and CorrelationID. The event handler answers by passing those
 * two values back to SendResponse. The constructor sets up the subscriptions, keyed by each
 * request type's full name, and Dispose releases the handler.
 */
namespace Echo.JsonApi.Listener
{
    using Echo.Messages;
    using Echo.Messages.JsonApi.EventArgs.Requests;
    using Echo.Messages.JsonApi.Requests;
    using Echo.Messages.JsonApi.Responses;
    using Echo.MessageProcessor;
    using Echo.MessageSerializerDeserializer;
    using Echo.Tracing;
    using Echo.Utilities;
    using System;

    public class JsonApiListener : IDisposable
    {
        private RabbitHandler _rabbitHandler;
        private bool _disposed;

        public JsonApiListener(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            this._rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            // Because subscribing happens here, requests can arrive before any event handler is
            // attached; the null-conditional Invoke then drops them without notice.
            this.Subscribe();
        }

        public event EventHandler<EnableRS232RequestArgs> EnableRS232Event;
        public event EventHandler<EnableTcpRequestArgs> EnableTcpEvent;
        public event EventHandler<GetStatusRequestArgs> GetStatusEvent;

        private void Subscribe()
        {
            // typeof(...).ToString() gives the namespace-qualified type name, such as
            // Echo.Messages.JsonApi.Requests.EnableRS232Request, and that string is the
            // subscription key.
            this._rabbitHandler.Subscribe(typeof(EnableRS232Request).ToString(), this.OnEnableRS232Request);
            this._rabbitHandler.Subscribe(typeof(EnableTcpRequest).ToString(), this.OnEnableTcpRequest);
            this._rabbitHandler.Subscribe(typeof(GetStatusRequest).ToString(), this.OnGetStatusRequest);
        }

        private void OnEnableRS232Request(TransportMessage tm)
        {
            EnableRS232Request request = this._rabbitHandler.OnRequestResponse<EnableRS232Request>(tm);
            this.EnableRS232Event?.Invoke(this, new EnableRS232RequestArgs(request.Enable, tm.ReplyTo, tm.CorrelationID));
        }

        private void OnEnableTcpRequest(TransportMessage tm)
        {
            EnableTcpRequest request = this._rabbitHandler.OnRequestResponse<EnableTcpRequest>(tm);
            this.EnableTcpEvent?.Invoke(this, new EnableTcpRequestArgs(request.Enable, tm.ReplyTo, tm.CorrelationID));
        }

        private void OnGetStatusRequest(TransportMessage tm)
        {
            // The request is deserialized, but none of its fields go into the event args; only the
            // reply routing data is passed on.
            GetStatusRequest request = this._rabbitHandler.OnRequestResponse<GetStatusRequest>(tm);
            this.GetStatusEvent?.Invoke(this, new GetStatusRequestArgs(tm.ReplyTo, tm.CorrelationID));
        }

        public void SendResponse<TResponse>(TResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<TResponse>(response, replyTo, correlationID);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~JsonApiListener()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Only an explicit Dispose releases the handler; the finalizer path just marks the object
        /// disposed. SendResponse uses the handler, so responses must be sent before Dispose.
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
