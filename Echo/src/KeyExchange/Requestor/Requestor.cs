using System;
using System.Threading.Tasks;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.KeyExchange.Requests;
using Echo.Messages.KeyExchange.Responses;
using Echo.Tracing;
using Echo.Utilities;
using static Echo.Extensions.Utilities;

namespace Echo.KeyExchange.Requestor
{
    /// <summary>
    /// Client side of the key exchange: sends this side's public key and gets the global password
    /// and auth token back, encrypted with it.
    /// </summary>
    public class Requestor : IRequestor, IDisposable
    {
        private RabbitHandler _rabbitHandler;

        public Requestor(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            _rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
        }

        public Task<GetGlobalPasswordResponse> GetGlobalPassword(GetGlobalPasswordRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetGlobalPasswordRequest, GetGlobalPasswordResponse>(request);
        }

        public GetGlobalPasswordResponse GetGlobalPasswordSync(GetGlobalPasswordRequest request)
        {
            return AsyncHelper.RunSync<GetGlobalPasswordResponse>(() => GetGlobalPassword(request));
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
