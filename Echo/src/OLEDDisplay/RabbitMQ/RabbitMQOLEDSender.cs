/*
 * Sends requests and broadcasts to the OLED display side through one RabbitHandler that each
 * sender creates and owns. Requests go through DoRequestAsync and return a typed response, with a
 * blocking wrapper for synchronous callers. Display and remove notices go out through
 * FanoutMessage, which hands back no reply. Disposing the sender disposes the handler.
 */
using static Echo.Extensions.Utilities;
using Echo.MessageProcessor;
using Echo.Messages.OLED;
using Echo.Messages.OLED.Fanout;
using Echo.Messages.OLED.Requests;
using Echo.Messages.OLED.Responses;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Threading.Tasks;

namespace Echo.OLEDDisplay.RabbitMQ
{
    public class RabbitMQOLEDSender : IDisposable
    {
        private RabbitHandler _rabbitHandler;
        private bool _disposed;

        public RabbitMQOLEDSender(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // GetType().Name is the runtime type's name, so a subclass passes its own name, not
            // this class's.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
        }

        public Task<GetAllMessagesResponse> GetAllMessages(GetAllMessagesRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetAllMessagesRequest, GetAllMessagesResponse>(request, 0, 30000);
        }

        public GetAllMessagesResponse GetAllMessagesSync(GetAllMessagesRequest request)
        {
            // Blocks the calling thread until the async request finishes.
            return AsyncHelper.RunSync(() => GetAllMessages(request));
        }

        public void FanoutDisplayMessage(string message, int displayDuration, int displayAmount, OLEDMessage.OLEDMessagePriority priority, bool showStatus)
        {
            // The display text doubles as the log file data, so the log records exactly what is
            // shown.
            FanoutDisplayMessage(message, message, displayDuration, displayAmount, priority, showStatus);
        }

        public void FanoutDisplayMessage(string message, string logFileData, int displayDuration, int displayAmount, OLEDMessage.OLEDMessagePriority priority, bool showStatus)
        {
            // Passes string.Empty as messageToRemove when the caller names no message to remove.
            FanoutDisplayMessage(message, string.Empty, logFileData, displayDuration, displayAmount, priority, showStatus);
        }

        public void FanoutDisplayMessage(string message, string messageToRemove, string logFileData, int displayDuration, int displayAmount, OLEDMessage.OLEDMessagePriority priority, bool showStatus)
        {
            var displayMessage = new DisplayMessage(message, messageToRemove, logFileData, displayDuration, displayAmount, priority, showStatus);
            _rabbitHandler.FanoutMessage(displayMessage);
        }

        public void FanoutRemoveMessage(string message)
        {
            var messageToRemove = new RemoveMessage(message);
            _rabbitHandler.FanoutMessage(messageToRemove);
        }

        #region IDisposable etc...

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~RabbitMQOLEDSender()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes a repeated Dispose call a no-op.
            if (_disposed) return;

            // From the finalizer (disposing false), other managed objects may already be
            // finalized, so the handler is disposed only on the explicit Dispose path.
            if (disposing)
            {
                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    _rabbitHandler = null;
                }
            }

            _disposed = true;
        }

        #endregion
    }
}
