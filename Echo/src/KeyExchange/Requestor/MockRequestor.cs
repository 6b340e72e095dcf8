/*
 * Stands in for a key-exchange requestor by answering global-password requests locally with a
 * fixed successful response and no network traffic. The constructor keeps nothing it is given, so
 * instances hold no state beyond the dispose flag. Both the async and the sync calls go through
 * DoRequestSingle, which builds the response before returning an already-completed task.
 */
using Echo.Messages.KeyExchange.Requests;
using Echo.Messages.KeyExchange.Responses;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using System;
using System.Threading.Tasks;

namespace Echo.KeyExchange.Requestor
{
    public class MockRequestor : IRequestor, IDisposable
    {
        #region ctors

        /// <summary>
        /// Every argument is discarded, so any value, null included, constructs a working instance.
        /// </summary>
        public MockRequestor(string hostName, ITracer tracer, IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ, IMessageProcessor messageProcessor)
        {
        }

        #endregion

        #region IRequestor methods

        public Task<GetGlobalPasswordResponse> GetGlobalPassword(GetGlobalPasswordRequest request)
        {
            // A new response is built on each call with status SUCCESS, a fixed result and a null
            // error; the request's contents are never read.
            return DoRequestSingle(request, () => new GetGlobalPasswordResponse(Messages.Responses.Response.Statuses.SUCCESS, null, new GetGlobalPasswordResponse.Result("blahblah", string.Empty), (Messages.Responses.ResponseError)null));
        }

        public GetGlobalPasswordResponse GetGlobalPasswordSync(GetGlobalPasswordRequest request)
        {
            // Reading Result does not wait, because DoRequestSingle only ever returns a task that
            // is already complete.
            return GetGlobalPassword(request).Result;
        }

        private Task<OutResponse> DoRequestSingle<InRequest, OutResponse>(InRequest request, Func<OutResponse> f)
        {
            var tcs = new TaskCompletionSource<OutResponse>();

            // The factory runs on the caller's thread before the task exists to be returned, so if
            // it throws, the exception reaches the caller directly instead of being stored in the
            // task.
            tcs.SetResult(f.Invoke());

            return tcs.Task;
        }

        #endregion

        #region IDisposable code

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Nothing is released here; the flag only records that disposal ran.
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
    }
}
