using System;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.Licensing.EventArgs.Requests;
using Echo.Messages.Licensing.Fanout;
using Echo.Messages.Licensing.Requests;
using Echo.Tracing;
using Echo.Utilities;

namespace Echo.Licensing.Listener
{
    /// <summary>
    /// Server side of the licensing queue: turns incoming requests into events; the handler answers
    /// with SendResponse, using the reply address and correlation id from the event args.
    /// </summary>
    public class Listener : IDisposable
    {
        private RabbitHandler _rabbitHandler;

        public event EventHandler<BaseLicenseRequestArgs> GetLicenseInfoEvent;
        public event EventHandler<GetLicenseKeyRequestArgs> GetLicenseKeyEvent;
        public event EventHandler<GetLicensingRequestArgs> GetLicensingEvent;
        public event EventHandler<UploadLicenseRequestArgs> UploadLicenseEvent;
        public event EventHandler<LicenseUpdatedArgs> LicenseUpdatedEvent;

        public Listener(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            _rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);

            _rabbitHandler.Subscribe(typeof(GetLicenseInfoRequest).ToString(), OnGetLicenseInfoRequest);
            _rabbitHandler.Subscribe(typeof(GetLicenseKeyRequest).ToString(), OnGetLicenseKeyRequest);
            _rabbitHandler.Subscribe(typeof(GetLicensingRequest).ToString(), OnGetLicensingRequest);
            _rabbitHandler.Subscribe(typeof(UploadLicenseRequest).ToString(), OnUploadLicenseRequest);
            _rabbitHandler.Subscribe(typeof(LicenseUpdated).ToString(), OnLicenseUpdated);
        }

        private void OnGetLicenseInfoRequest(TransportMessage tm)
        {
            _rabbitHandler.OnRequestResponse<GetLicenseInfoRequest>(tm);
            GetLicenseInfoEvent?.Invoke(this, new BaseLicenseRequestArgs(tm.ReplyTo, tm.CorrelationID));
        }

        private void OnGetLicenseKeyRequest(TransportMessage tm)
        {
            GetLicenseKeyRequest request = _rabbitHandler.OnRequestResponse<GetLicenseKeyRequest>(tm);
            GetLicenseKeyEvent?.Invoke(this, new GetLicenseKeyRequestArgs(request, tm.ReplyTo, tm.CorrelationID));
        }

        private void OnGetLicensingRequest(TransportMessage tm)
        {
            GetLicensingRequest request = _rabbitHandler.OnRequestResponse<GetLicensingRequest>(tm);
            GetLicensingEvent?.Invoke(this, new GetLicensingRequestArgs(request, tm.ReplyTo, tm.CorrelationID));
        }

        private void OnUploadLicenseRequest(TransportMessage tm)
        {
            UploadLicenseRequest request = _rabbitHandler.OnRequestResponse<UploadLicenseRequest>(tm);
            UploadLicenseEvent?.Invoke(this, new UploadLicenseRequestArgs(request.FileName, tm.ReplyTo, tm.CorrelationID));
        }

        private void OnLicenseUpdated(TransportMessage tm)
        {
            LicenseUpdated fanout = _rabbitHandler.OnRequestResponse<LicenseUpdated>(tm);
            LicenseUpdatedEvent?.Invoke(this, new LicenseUpdatedArgs(fanout.UploadLicenseResponse));
        }

        public void SendResponse<SendResponse>(SendResponse response, string replyTo, string correlationID)
        {
            _rabbitHandler.SendResponse<SendResponse>(response, replyTo, correlationID);
        }

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing && _rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    _rabbitHandler = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
