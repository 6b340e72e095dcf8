using System;
using System.Threading.Tasks;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.Licensing.Fanout;
using Echo.Messages.Licensing.Requests;
using Echo.Messages.Licensing.Responses;
using Echo.Tracing;
using Echo.Utilities;

namespace Echo.Licensing.Requestor
{
    /// <summary>
    /// Client side of the licensing queue: each call sends a request and waits for the matching
    /// response; FanoutLicenseUpdated tells every listener that the licence changed.
    /// </summary>
    public class Requestor : IDisposable
    {
        private RabbitHandler _rabbitHandler;

        public Requestor(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            _rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
        }

        public Task<GetLicenseInfoResponse> GetLicenseInfo(GetLicenseInfoRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetLicenseInfoRequest, GetLicenseInfoResponse>(request);
        }

        public Task<GetLicenseKeyResponse> GetLicenseKey(GetLicenseKeyRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetLicenseKeyRequest, GetLicenseKeyResponse>(request);
        }

        public Task<GetLicensingResponse> GetLicensing(GetLicensingRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetLicensingRequest, GetLicensingResponse>(request);
        }

        public Task<UploadLicenseResponse> UploadLicense(UploadLicenseRequest request)
        {
            return _rabbitHandler.DoRequestAsync<UploadLicenseRequest, UploadLicenseResponse>(request);
        }

        public void FanoutLicenseUpdated(UploadLicenseResponse response)
        {
            _rabbitHandler.FanoutMessage(new LicenseUpdated(response));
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
