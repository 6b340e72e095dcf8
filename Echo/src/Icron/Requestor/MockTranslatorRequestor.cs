/*
 * Stands in for a translator requestor without any messaging, and no method reads its request
 * argument. Each Task-returning method hands back an already-completed task: most build it through
 * DoRequestSingle from a canned MockResponse or a default-constructed response. The Sync variants,
 * apart from the empty ResetDeviceSync, take Result of those tasks, so they return at once and
 * never block. Only the tracer from the constructor is kept, and disposing the requestor releases
 * it.
 */
using Echo.MessageProcessor;
using Echo.Messages;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using System;
using System.Threading.Tasks;

namespace Echo.Icron.Requestor
{
    public partial class MockTranslatorRequestor : ITranslatorRequestor, IDisposable
    {
        /// <summary>
        /// The only dependency kept; Dispose(true) disposes it and clears the field.
        /// </summary>
        private ITracer tracer;
        /// <summary>
        /// Set on the first Dispose call so later calls, including the finalizer, do nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Host name, serializer and processor are ignored, so callers may pass values that never
        /// connect to anything.
        /// </summary>
        public MockTranslatorRequestor(string hostName, ITracer tracer, IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ, IMessageProcessor messageProcessorSingle)
        {
            this.tracer = tracer;
        }

        /// <summary>
        /// f runs on the calling thread before the task is returned, so the task is already
        /// complete; if f throws, the exception escapes from this call itself instead of arriving
        /// as a faulted task. The request parameter only fixes the generic signature.
        /// </summary>
        private Task<OutResponse> DoRequestSingle<InRequest, OutResponse>(InRequest request, Func<OutResponse> f)
        {
            TaskCompletionSource<OutResponse> promise = new TaskCompletionSource<OutResponse>();

            promise.SetResult(f());

            return promise.Task;
        }

        public Task<GetAllDevicesInformationResponse> GetAllDevicesInformation(GetAllDevicesInformationRequest request)
        {
            return DoRequestSingle<GetAllDevicesInformationRequest, GetAllDevicesInformationResponse>(request, GetAllDevicesInformationResponse.MockResponse);
        }

        public GetAllDevicesInformationResponse GetAllDevicesInformationSync(GetAllDevicesInformationRequest request)
        {
            // Result on an already-completed task returns immediately, so this cannot deadlock on
            // a synchronization context.
            return DoRequestSingle<GetAllDevicesInformationRequest, GetAllDevicesInformationResponse>(request, GetAllDevicesInformationResponse.MockResponse).Result;
        }

        public Task<AcknowledgeResponse> PairToDevice(PairToDeviceRequest request)
        {
            return DoRequestSingle<PairToDeviceRequest, AcknowledgeResponse>(request, AcknowledgeResponse.MockResponse);
        }

        public Task<DeviceExtendedInformationResponse> GetAllDevicesExtendedInformation(DeviceExtendedInformationRequest request)
        {
            // Uses an empty default-constructed response rather than a MockResponse factory, so
            // its fields hold their type defaults.
            return DoRequestSingle(request, () => new DeviceExtendedInformationResponse());
        }

        public DeviceExtendedInformationResponse GetAllDevicesExtendedInformationSync(DeviceExtendedInformationRequest request)
        {
            return GetAllDevicesExtendedInformation(request).Result;
        }

        public Task<ConfigurationInformationResponse> GetConfigurationInformation(ConfigurationInformationRequest request)
        {
            return DoRequestSingle(request, () => new ConfigurationInformationResponse());
        }

        public Task<AcknowledgeResponse> SetFilteringStrategy(FilterStrategyRequest request)
        {
            return DoRequestSingle<FilterStrategyRequest, AcknowledgeResponse>(request, AcknowledgeResponse.MockResponse);
        }

        public Task<AcknowledgeResponse> Ping(PingRequest request)
        {
            return DoRequestSingle<PingRequest, AcknowledgeResponse>(request, AcknowledgeResponse.MockResponse);
        }

        public ConfigurationInformationResponse GetConfigurationInformationSync(ConfigurationInformationRequest request)
        {
            return GetConfigurationInformation(request).Result;
        }

        public AcknowledgeResponse SetFilteringStrategySync(FilterStrategyRequest request)
        {
            return SetFilteringStrategy(request).Result;
        }

        public AcknowledgeResponse PingSync(PingRequest request)
        {
            return Ping(request).Result;
        }

        public AcknowledgeResponse PairToDeviceSync(PairToDeviceRequest request)
        {
            return PairToDevice(request).Result;
        }

        public Task<AcknowledgeResponse> RemoveDevicePairing(RemoveDevicePairingRequest request)
        {
            return DoRequestSingle<RemoveDevicePairingRequest, AcknowledgeResponse>(request, AcknowledgeResponse.MockResponse);
        }

        public AcknowledgeResponse RemoveDevicePairingSync(RemoveDevicePairingRequest request)
        {
            return RemoveDevicePairing(request).Result;
        }

        /// <summary>
        /// Does nothing; there is no mock reply to produce.
        /// </summary>
        public void ResetDeviceSync(ResetDeviceRequest request)
        {
        }

        /// <summary>
        /// The mock acknowledgement is built but returned as a plain Task, so callers see only
        /// completion, not the response.
        /// </summary>
        public Task RemoveAllPairingsAsync(RemoveAllPairingsRequest request)
        {
            return DoRequestSingle<RemoveAllPairingsRequest, AcknowledgeResponse>(request, AcknowledgeResponse.MockResponse);
        }

        public Task ResetDeviceAsync(ResetDeviceRequest request)
        {
            // A completed Task<bool> exposed as Task, matching the no-result signature.
            return Task.FromResult(true);
        }

        public Task<AcknowledgeResponse> UseDhcp(UseDhcpRequest request)
        {
            return DoRequestSingle<UseDhcpRequest, AcknowledgeResponse>(request, AcknowledgeResponse.MockResponse);
        }

        public AcknowledgeResponse UseDhcpSync(UseDhcpRequest request)
        {
            return UseDhcp(request).Result; 
        }

        public Task<AcknowledgeResponse> UseStaticIP(UseStaticIPRequest request)
        {
            return DoRequestSingle<UseStaticIPRequest, AcknowledgeResponse>(request, AcknowledgeResponse.MockResponse);
        }

        public AcknowledgeResponse UseStaticIPSync(UseStaticIPRequest request)
        {
            return UseStaticIP(request).Result;
        }

        #region IDisposable Support

        /// <summary>
        /// The tracer is touched only when disposing is true, because on the finalizer path it may
        /// already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    tracer.Dispose();
                    tracer = null;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizer path: only marks the object disposed.
        /// </summary>
        ~MockTranslatorRequestor()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
