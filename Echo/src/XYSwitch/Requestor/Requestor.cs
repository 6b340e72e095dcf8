/*
 * Client side of the XY switch request and response exchange. Each operation sends a request
 * through a RabbitHandler and returns a task for the typed response, and each Sync variant blocks
 * on that task through AsyncHelper.RunSync. It pairs with the Listener, which Helper builds on the
 * same exchange and whose subscribers answer with SendResponse.
 */
using static Echo.Extensions.Utilities;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.XYSwitch.Requests;
using Echo.Messages.XYSwitch.Responses;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Threading.Tasks;

namespace Echo.XYSwitch.Requestor
{
    public class Requestor : IDisposable
    {
        private RabbitHandler _rabbitHandler;

        #region Constructors

        public Requestor(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // The handler is named after the runtime type, so a derived class registers under its
            // own name.
            _rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
        }

        #endregion


        #region Public Methods

        public Task<EnableRS232Response> EnableRS232(EnableRS232Request request)
        {
            return _rabbitHandler.DoRequestAsync<EnableRS232Request, EnableRS232Response>(request);
        }

        public Task<EnableTcpResponse> EnableTcp(EnableTcpRequest request)
        {
            return _rabbitHandler.DoRequestAsync<EnableTcpRequest, EnableTcpResponse>(request);
        }

        public Task<GetStatusResponse> GetStatus(GetStatusRequest request)
        {
            return _rabbitHandler.DoRequestAsync<GetStatusRequest, GetStatusResponse>(request);
        }

        /// <summary>
        /// Blocks the calling thread until the response task completes or fails.
        /// </summary>
        public EnableRS232Response EnableRS232Sync(EnableRS232Request request)
        {
            return AsyncHelper.RunSync<EnableRS232Response>(() => EnableRS232(request));
        }

        public EnableTcpResponse EnableTcpSync(EnableTcpRequest request)
        {
            return AsyncHelper.RunSync<EnableTcpResponse>(() => EnableTcp(request));
        }

        public GetStatusResponse GetStatusSync(GetStatusRequest request)
        {
            return AsyncHelper.RunSync<GetStatusResponse>(() => GetStatus(request));
        }

        #endregion

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Releases the handler once and clears the reference, so calling a request method
        /// afterwards dereferences null.
        /// </summary>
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

        #endregion
    }
}
