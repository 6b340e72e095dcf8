/*
 * Sends Icron device requests through a RabbitHandler and returns the typed responses. Every typed
 * request goes through DoRequestAsync with the same two numbers, 0 and 30000, and each Sync
 * variant blocks the caller on that task through AsyncHelper.RunSync. Remove-all-pairings and
 * reset use DoRequest instead, which gets no response type. Dispose releases the handler, after
 * which no request method can be used.
 */
using System;
using System.Threading.Tasks;
using Echo.MessageProcessor;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using static Echo.Extensions.Utilities;
using Echo.Utilities;

namespace Echo.Icron.Requestor
{
    public class TranslatorRequestor : ITranslatorRequestor, IDisposable
    {
        /// <summary>
        /// Created in the constructor and set to null by Dispose; every request method dereferences
        /// it, so a call after Dispose throws NullReferenceException.
        /// </summary>
        private RabbitHandler _rabbitHandler;

        public TranslatorRequestor(ITracer tracer, IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ, IMessageProcessor messageProcessorSingle)
        {
            // GetType().Name passes the runtime class name, so a subclass is registered under its
            // own name.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessorSingle, messageSerializerDeserializerRabbitMQ);
        }

        public Task<GetAllDevicesInformationResponse> GetAllDevicesInformation(GetAllDevicesInformationRequest request)
        {
            // 30 * 1000 is 30000; every typed request below passes the same 0 and 30000, so a
            // change to them has to be made in each method.
            return _rabbitHandler.DoRequestAsync<GetAllDevicesInformationRequest, GetAllDevicesInformationResponse>(request, 0, 30 * 1000);
        }

        public GetAllDevicesInformationResponse GetAllDevicesInformationSync(GetAllDevicesInformationRequest request)
        {
            // The Sync methods wrap their async partner in a lambda, so RunSync starts the request
            // itself and then waits on it.
            return AsyncHelper.RunSync(() => GetAllDevicesInformation(request));
        }

        public Task<DeviceExtendedInformationResponse> GetAllDevicesExtendedInformation(DeviceExtendedInformationRequest request)
        {
            return _rabbitHandler.DoRequestAsync<DeviceExtendedInformationRequest, DeviceExtendedInformationResponse>(request, 0, 30 * 1000);
        }


        public DeviceExtendedInformationResponse GetAllDevicesExtendedInformationSync(DeviceExtendedInformationRequest request)
        {
            return AsyncHelper.RunSync(() => GetAllDevicesExtendedInformation(request));

        }
        public Task<ConfigurationInformationResponse> GetConfigurationInformation(ConfigurationInformationRequest request)
        {
            return _rabbitHandler.DoRequestAsync<ConfigurationInformationRequest, ConfigurationInformationResponse>(request, 0, 30 * 1000);
        }

        public ConfigurationInformationResponse GetConfigurationInformationSync(ConfigurationInformationRequest request)
        {
            return AsyncHelper.RunSync(() => GetConfigurationInformation(request));
        }

        /// <summary>
        /// Filtering, ping, static IP, DHCP and pairing replies all come back as
        /// AcknowledgeResponse.
        /// </summary>
        public Task<AcknowledgeResponse> SetFilteringStrategy(FilterStrategyRequest request)
        {
            return _rabbitHandler.DoRequestAsync<FilterStrategyRequest, AcknowledgeResponse>(request, 0, 30 * 1000);
        }

        public AcknowledgeResponse PingSync(PingRequest request)
        {
            return AsyncHelper.RunSync(() => Ping(request));
        }
        public Task<AcknowledgeResponse> Ping(PingRequest request)
        {
            return _rabbitHandler.DoRequestAsync<PingRequest, AcknowledgeResponse>(request, 0, 30 * 1000);
        }

        public AcknowledgeResponse SetFilteringStrategySync(FilterStrategyRequest request)
        {
            return AsyncHelper.RunSync(() => SetFilteringStrategy(request));
        }


        public Task<AcknowledgeResponse> UseStaticIP(UseStaticIPRequest request)
        {
            return _rabbitHandler.DoRequestAsync<UseStaticIPRequest, AcknowledgeResponse>(request, 0, 30 * 1000);
        }

        public Task<AcknowledgeResponse> PairToDevice(PairToDeviceRequest request)
        {
            return _rabbitHandler.DoRequestAsync<PairToDeviceRequest, AcknowledgeResponse>(request, 0, 30 * 1000);
        }

        public Task<AcknowledgeResponse> RemoveDevicePairing(RemoveDevicePairingRequest request)
        {
            return _rabbitHandler.DoRequestAsync<RemoveDevicePairingRequest, AcknowledgeResponse>(request, 0, 30 * 1000);
        }

        public AcknowledgeResponse UseStaticIPSync(UseStaticIPRequest request)
        {
            return AsyncHelper.RunSync(() => UseStaticIP(request));
        }


        public Task RemoveAllPairingsAsync(RemoveAllPairingsRequest request)
        {
            // No response type is given, so the returned Task carries no reply data.
            return _rabbitHandler.DoRequest(request);
        }

        public void ResetDeviceSync(ResetDeviceRequest request)
        {
            // The Task from DoRequest is dropped, so this returns without waiting, and any failure
            // inside it is not seen here.
            _rabbitHandler.DoRequest(request);
        }

        public Task ResetDeviceAsync(ResetDeviceRequest request)
        {
            return _rabbitHandler.DoRequest(request);
        }

        public Task<AcknowledgeResponse> UseDhcp(UseDhcpRequest request)
        {
            return _rabbitHandler.DoRequestAsync<UseDhcpRequest, AcknowledgeResponse>(request, 0, 30 * 1000);
        }

        public AcknowledgeResponse UseDhcpSync(UseDhcpRequest request)
        {
            return AsyncHelper.RunSync(() => UseDhcp(request));
        }

        public AcknowledgeResponse PairToDeviceSync(PairToDeviceRequest request)
        {
            return AsyncHelper.RunSync(() => PairToDevice(request));
        }

        public AcknowledgeResponse RemoveDevicePairingSync(RemoveDevicePairingRequest request)
        {
            return AsyncHelper.RunSync(() => RemoveDevicePairing(request));
        }




        #region IDisposable Support
        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running once Dispose has been called explicitly.
            GC.SuppressFinalize(this);
        }

        ~TranslatorRequestor()
        {
            // The finalizer passes false, which skips the handler and only sets _disposed.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return here, so the handler is disposed only once.
            if (_disposed)
                return;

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
