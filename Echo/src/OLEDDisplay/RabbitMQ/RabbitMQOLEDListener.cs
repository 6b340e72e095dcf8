/*
 * Turns incoming OLED request messages from RabbitMQ into .NET events for a display host. The
 * constructor wraps the given processor and serializer in a RabbitHandler and at once registers
 * one callback per request type. Each callback has RabbitHandler decode the TransportMessage into
 * that type, then raises the matching event with args filled from the message. A handler answers
 * by passing the reply address and correlation ID from its event args to SendResponse, which goes
 * back through the same RabbitHandler. Dispose releases the handler once and then sets it to null.
 */
using System;
using Echo.Utilities;
using Echo.Tracing;
using Echo.MessageProcessor;
using Newtonsoft.Json;
using Echo.Messages.OLED.Fanout;
using Echo.Messages.OLED.Requests;
using Echo.Messages.OLED.Responses;
using Echo.Messages.OLED.EventArgs.Requests;

using Echo.Messages.OLED.EventArgs.Fanout;
using Echo.MessageSerializerDeserializer;

namespace Echo.OLEDDisplay.RabbitMQ
{
    public class RabbitMQOLEDListener : IDisposable
    {
        #region Events

        /// <summary>
        /// The args carry only the reply address and correlation ID, because the decoded request
        /// body is not used.
        /// </summary>
        public event EventHandler<GetAllMessagesRequestArgs> GetAllMessagesEvent;
        public event EventHandler<DisplayMessageArgs> DisplayMessageRequestEvent;
        /// <summary>
        /// The args hold only the request's message, with no reply address or correlation ID.
        /// </summary>
        public event EventHandler<RemoveMessageArgs> RemoveMessageEvent;

        #endregion
        /// <summary>
        /// Private Variables
        /// </summary>
        private RabbitHandler _rabbitHandler;

        #region Constructors
        /// <summary>
        /// Constructor for the Rabbit MQ Listener
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="messageProcessor"></param>
        /// <param name="messageSerializerDeserializer"></param>
        public RabbitMQOLEDListener(ITracer tracer,
                                     IMessageProcessor messageProcessor,
                                     IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // GetType().Name gives the runtime class name, so a subclass registers under its own
            // name.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            // Subscribing here means the events exist from construction onward. An event raised
            // while no handler is attached is skipped by the null-conditional Invoke.
            SubscribeToRequests();
        }
        #endregion

        #region Methods

        private void SubscribeToRequests()
        {
            // Subscription keys are Type.ToString() values, which are full namespace-qualified
            // names. Renaming or moving a request class therefore changes its key.
            _rabbitHandler.Subscribe(typeof(GetAllMessagesRequest).ToString(), OnGetAllMessages);
            _rabbitHandler.Subscribe(typeof(DisplayMessage).ToString(), OnDisplayMessage);
            _rabbitHandler.Subscribe(typeof(RemoveMessage).ToString(), OnRemoveMessage);
        }

        void OnGetAllMessages(TransportMessage tm)
        {
            _rabbitHandler.OnRequestResponse<GetAllMessagesRequest>(tm);
            GetAllMessagesEvent?.Invoke(this, new GetAllMessagesRequestArgs(tm.ReplyTo, tm.CorrelationID));
        }

        void OnDisplayMessage(TransportMessage tm)
        {
            // Here response is the decoded DisplayMessage request. Its Message travels with the
            // reply address and correlation ID so a handler can answer through SendResponse.
            var response = _rabbitHandler.OnRequestResponse<DisplayMessage>(tm);
            DisplayMessageRequestEvent?.Invoke(this, new DisplayMessageArgs()
            {
                Message = response.Message,
                CorrelationID = tm.CorrelationID,
                ReplyTo = tm.ReplyTo
            }
            );
        }

        void OnRemoveMessage(TransportMessage tm)
        {
            var response = _rabbitHandler.OnRequestResponse<RemoveMessage>(tm);
            RemoveMessageEvent?.Invoke(this, new RemoveMessageArgs(response.Message));
        }

        /// <summary>
        /// Pass the ReplyTo and CorrelationID taken from the event args, so the answer is tied to
        /// the request that raised the event.
        /// </summary>
        public void SendResponse<TResponse>(TResponse response, string replyTo, string correlationID)
        {
            _rabbitHandler.SendResponse<TResponse>(response, replyTo, correlationID);
        }
        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so _rabbitHandler is left alone on this path. Dispose()
        /// suppresses this call once cleanup has run.
        /// </summary>
        ~RabbitMQOLEDListener()
        {
            Dispose(false);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the handler is disposed at most once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    _rabbitHandler = null;
                }
            }

            // This flag is set on the finalizer path too, even though the handler is not touched
            // there.
            _disposed = true;
        }

        /// <summary>
        /// Is Disposed
        /// </summary>
        private bool _disposed;
        #endregion


    }
}
