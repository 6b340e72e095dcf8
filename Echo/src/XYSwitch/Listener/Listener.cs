/*
 * Serves XY switch requests arriving over RabbitMQ by turning each one into a .NET event. The
 * constructor subscribes one handler per request type, keyed by the type's full name. Each handler
 * decodes the message and raises the matching event with the payload plus ReplyTo and
 * CorrelationID, and the subscriber answers later through SendResponse with those two values.
 */
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.XYSwitch.Requests;
using Echo.Messages.XYSwitch.Responses;
using System;
using Echo.Tracing;
using Echo.Utilities;
using Echo.Messages.XYSwitch.EventArgs.Requests;

namespace Echo.XYSwitch.Listener
{
    public class Listener : IDisposable
    {
        private RabbitHandler _rabbitHandler;

        #region Events

        public event EventHandler<EnableRS232RequestArgs> EnableRS232Event;
        public event EventHandler<EnableTcpRequestArgs> EnableTcpEvent;
        public event EventHandler<GetStatusRequestArgs> GetStatusEvent;

        #endregion

        #region Constructors

        public Listener(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // The handler is named after the runtime type, so a derived class registers under its
            // own name.
            _rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            Subscribe();
        }

        private void Subscribe()
        {
            _rabbitHandler.Subscribe(typeof(EnableRS232Request).ToString(), OnEnableRS232Request);
            _rabbitHandler.Subscribe(typeof(EnableTcpRequest).ToString(), OnEnableTcpRequest);
            _rabbitHandler.Subscribe(typeof(GetStatusRequest).ToString(), OnGetStatusRequest);

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// If nothing subscribes to the event, the request is decoded but never answered.
        /// </summary>
        private void OnEnableRS232Request(MessageProcessor.TransportMessage tm)
        {
            var response = _rabbitHandler.OnRequestResponse<EnableRS232Request>(tm);
            EnableRS232Event?.Invoke(this, new EnableRS232RequestArgs(response.Enable, tm.ReplyTo, tm.CorrelationID));
        }

        private void OnEnableTcpRequest(MessageProcessor.TransportMessage tm)
        {
            var response = _rabbitHandler.OnRequestResponse<EnableTcpRequest>(tm);
            EnableTcpEvent?.Invoke(this, new EnableTcpRequestArgs(response.Enable, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// GetStatus carries no payload, so the decoded request is discarded and only the reply
        /// routing is passed on.
        /// </summary>
        private void OnGetStatusRequest(MessageProcessor.TransportMessage tm)
        {
            _rabbitHandler.OnRequestResponse<GetStatusRequest>(tm);
            GetStatusEvent?.Invoke(this, new GetStatusRequestArgs(tm.ReplyTo, tm.CorrelationID));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// replyTo and correlationID must be the ones from the request's event args so the answer
        /// can be matched to its request.
        /// </summary>
        public void SendResponse<TResponse>(TResponse response, string replyTo, string correlationID)
        {
            _rabbitHandler.SendResponse<TResponse>(response, replyTo, correlationID);
        }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Releases the handler once; repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_rabbitHandler != null)
                    {
                        _rabbitHandler.Dispose();
                        _rabbitHandler = null;
                    }
                }

                disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
