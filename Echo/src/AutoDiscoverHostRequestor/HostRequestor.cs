using Echo.AutoDiscoverUtilities;
using static Echo.Extensions.Utilities;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.AutoDiscover.EventArgs;
using Echo.Messages.AutoDiscover.Fanout;
using Echo.Messages.AutoDiscover.Requests;
using Echo.Messages.AutoDiscover.Responses;
using Echo.Messages.Responses;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Threading.Tasks;

namespace Echo.AutoDiscoverHostRequestor
{
    /// <summary>
    /// Wraps one RabbitHandler to send device discovery agent requests and raise events for state
    /// changes and finished IP changes.
    /// </summary>
    public class HostRequestor : IDisposable
    {
        private RabbitHandler _rabbitHandler;

        public event EventHandler<AssignIPCompleteEventArgs> AssignIPCompleteEvent;
        public event EventHandler<UseDHCPCompleteEventArgs> UseDHCPCompleteEvent;
        public event EventHandler<IPInformationChangedEventArgs> IPInformationChangedEvent;
        public event EventHandler<StateChange> StateChangeEvent;
        public bool Debug;
        /// <summary>
        /// Reads the handler directly, so it throws after Dispose has nulled the handler.
        /// </summary>
        public bool Connected { get { return _rabbitHandler.Connected; } }

        #region Constructors

        public HostRequestor(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            Debug = false;
            // The handler is named after the runtime type, so a subclass registers under its own
            // name.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            // The routing key is the full type name of StateChange, so renaming or moving that
            // type changes which messages arrive here.
            _rabbitHandler.Subscribe(typeof(StateChange).ToString(), OnStateChange);
            // WindowsManagement.Log is a static event; Dispose unsubscribes this handler.
            WindowsManagement.Log += Util_Log;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Forwards WindowsManagement log entries to the handler's tracer: entries with an exception go to the
        /// error trace and all others are traced at Debug level.
        /// </summary>
        private void Util_Log(object sender, EventArgs e)
        {
            // A direct cast, so a Log raised with any other EventArgs type throws here.
            var a = (WindowsManagement.LogArgs)e;
            if (a.Exception != null)
                _rabbitHandler.TraceError(a.ClassName, a.FunctionName, a.Exception);
            else
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, a.ClassName, a.FunctionName, a.Message, a.Args);
        }
        #endregion




        #region Public Functions

        /// <summary>
        /// Blink the device that is currently selected
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverBlinkDeviceResponse> BlinkDevice(AutoDiscoverBlinkDeviceRequest request)
        {
            // Every request in this class passes 0 and 30000 to DoRequestAsync, so any change to
            // these values should be made for all of them together.
            return _rabbitHandler.DoRequestAsync<AutoDiscoverBlinkDeviceRequest, AutoDiscoverBlinkDeviceResponse>(request, 0, 30000);
        }

        /// <summary>
        /// Reboot the device that is currently selected
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverRebootDeviceResponse> RebootDevice(AutoDiscoverRebootDeviceRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverRebootDeviceRequest, AutoDiscoverRebootDeviceResponse>(request, 0, 30000);
        }

        /// <summary>
        /// Get device information packet of the current device that is selected
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverGetDeviceInfoResponse> GetDeviceInfo(AutoDiscoverGetDeviceInfoRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverGetDeviceInfoRequest, AutoDiscoverGetDeviceInfoResponse>(request, 0, 30000);
        }

        /// <summary>
        /// Get all the IP settings of the devices such as IP, Subnet, Gateway, Network, First DNS, Second DNS on all Network interfaces of the current selected device
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverGetMACIPsResponse> GetMACIPs(AutoDiscoverGetMACIPsRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverGetMACIPsRequest, AutoDiscoverGetMACIPsResponse>(request, 0, 30000);
        }

        /// <summary>
        /// Get status of all devices that are managed by the current AutoDiscover Agent
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverGetStatusResponse> GetStatus(AutoDiscoverGetStatusRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverGetStatusRequest, AutoDiscoverGetStatusResponse>(request, 0, 30000);
        }

        /// <summary>
        /// Enable the DHCP flag in the device for the currently selected device
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverEnableDHCPResponse> EnableDHCP(AutoDiscoverEnableDHCPRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverEnableDHCPRequest, AutoDiscoverEnableDHCPResponse>(request, 0, 30000);
        }

        /// <summary>
        /// Enable Icron discovery on Icron Rx Device
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private Task<AutoDiscoverEnableIcronDiscoveryResponse> EnableIcronDiscovery(AutoDiscoverEnableIcronDiscoveryRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverEnableIcronDiscoveryRequest, AutoDiscoverEnableIcronDiscoveryResponse>(request, 0, 30000);
        }

        /// <summary>
        /// This command will trigger the setting of the profile selected to DHCP mode and then restart the network.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverUseDHCPResponse> UseDHCP(AutoDiscoverUseDHCPRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<AutoDiscoverUseDHCPRequest, AutoDiscoverUseDHCPResponse>(request, 0, 30000);
            // The returned task is the request itself, not this continuation, so a caller can see
            // it complete before UseDHCPCompleteEvent fires. A faulted request fires it with an
            // error response.
            task.ContinueWith((result) =>
            {
                UseDHCPCompleteEvent?.Invoke(this, new UseDHCPCompleteEventArgs(result.IsFaulted ? new AutoDiscoverUseDHCPResponse(
                    AutoDiscoverUseDHCPResponse.Statuses.ERROR, null, null, new ResponseError(ResponseError.Errors.AutoDiscover, result.Exception.GetBaseException().Message)) : result.Result));
            });
            return task;
        }

        /// <summary>
        /// Set IP information on Interfaces like Subnet, Gatweway, Primary DNS, Secondary DNS on the current selected device
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverSetIPInformationResponse> SetIPInformation(AutoDiscoverSetIPInformationRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<AutoDiscoverSetIPInformationRequest, AutoDiscoverSetIPInformationResponse>(request, 0, 30000);
            // As in UseDHCP, IPInformationChangedEvent fires after the returned task completes,
            // but only when it completes successfully.
            task.ContinueWith((result) =>
            {
                IPInformationChangedEvent?.Invoke(this, new IPInformationChangedEventArgs(result.Result));
            });
            return task;
        }

        /// <summary>
        /// Set IP information on an individual interface on a selected device
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverSetIndividualIPResponse> SetIndividualIP(AutoDiscoverSetIndividualIPRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverSetIndividualIPRequest, AutoDiscoverSetIndividualIPResponse>(request, 0, 30000);
        }

        /// <summary>
        /// This command will set the profile to be static and will set the provided IP address, Subnetmask, Gateway address, DNS information if provided, and restart the network.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverSetIPResponse> SetIP(AutoDiscoverSetIPRequest request)
        {
            var task = _rabbitHandler.DoRequestAsync<AutoDiscoverSetIPRequest, AutoDiscoverSetIPResponse>(request, 0, 30000);
            // A faulted request fires AssignIPCompleteEvent with an error response.
            task.ContinueWith((result) =>
            {
                AssignIPCompleteEvent?.Invoke(this, new AssignIPCompleteEventArgs(result.IsFaulted ? new AutoDiscoverSetIPResponse(
                    AutoDiscoverSetIPResponse.Statuses.ERROR, null, null, new ResponseError(ResponseError.Errors.AutoDiscover, result.Exception.GetBaseException().Message)) : result.Result));
            });
            return task;
        }

        /// <summary>
        /// This command will Update Device State
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverUpdateDeviceStateResponse> UpdateDeviceState(AutoDiscoverUpdateDeviceStateRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverUpdateDeviceStateRequest, AutoDiscoverUpdateDeviceStateResponse>(request, 0, 30000);
        }

        /// <summary>
        /// The broadcast payload itself is raised as the event arguments, without wrapping.
        /// </summary>
        private void OnStateChange(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<StateChange>(tm);
            StateChangeEvent?.Invoke(this, msg);
        }
        #endregion

        #region Icron Functions

        /// <summary>
        /// Enable Icron Network Interface on Icron Rx Device
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Task<AutoDiscoverEnableIcronNetworkInterfaceResponse> EnableIcronNetworkInterface(AutoDiscoverEnableIcronNetworkInterfaceRequest request)
        {
            return _rabbitHandler.DoRequestAsync<AutoDiscoverEnableIcronNetworkInterfaceRequest, AutoDiscoverEnableIcronNetworkInterfaceResponse>(request, 0, 30000);
        }
        #endregion

        #region Sync Functions

        public AutoDiscoverBlinkDeviceResponse BlinkDeviceSync(AutoDiscoverBlinkDeviceRequest request)
        {
            // Each Sync method blocks the caller through AsyncHelper.RunSync until the async
            // request finishes.
            return AsyncHelper.RunSync(() => BlinkDevice(request));
        }

        public AutoDiscoverRebootDeviceResponse RebootDeviceSync(AutoDiscoverRebootDeviceRequest request)
        {
            return AsyncHelper.RunSync(() => RebootDevice(request));
        }

        public AutoDiscoverGetDeviceInfoResponse GetDeviceInfoSync(AutoDiscoverGetDeviceInfoRequest request)
        {
            return AsyncHelper.RunSync(() => GetDeviceInfo(request));
        }

        public AutoDiscoverGetMACIPsResponse GetMACIPsSync(AutoDiscoverGetMACIPsRequest request)
        {
            return AsyncHelper.RunSync(() => GetMACIPs(request));
        }

        public AutoDiscoverGetStatusResponse GetStatusSync(AutoDiscoverGetStatusRequest request)
        {
            return AsyncHelper.RunSync(() => GetStatus(request));
        }

        public AutoDiscoverEnableDHCPResponse EnableDHCPSync(AutoDiscoverEnableDHCPRequest request)
        {
            return AsyncHelper.RunSync(() => EnableDHCP(request));
        }

        public AutoDiscoverEnableIcronDiscoveryResponse EnableIcronDiscoverySync(AutoDiscoverEnableIcronDiscoveryRequest request)
        {
            return AsyncHelper.RunSync(() => EnableIcronDiscovery(request));
        }

        /// <summary>
        /// Unlike the other Sync methods this does not wait and returns nothing; the result arrives
        /// only through UseDHCPCompleteEvent.
        /// </summary>
        public void UseDHCPSync(AutoDiscoverUseDHCPRequest request)
        {
            UseDHCP(request);
        }

        public AutoDiscoverSetIPInformationResponse SetIPInformationSync(AutoDiscoverSetIPInformationRequest request)
        {
            return AsyncHelper.RunSync(() => SetIPInformation(request));
        }

        public AutoDiscoverSetIndividualIPResponse SetIndividualIPSync(AutoDiscoverSetIndividualIPRequest request)
        {
            return AsyncHelper.RunSync(() => SetIndividualIP(request));
        }
        /// <summary>
        /// Does not wait for the response; the result arrives only through AssignIPCompleteEvent.
        /// </summary>
        public void SetIPSync(AutoDiscoverSetIPRequest request)
        {
            SetIP(request);
        }

        public AutoDiscoverEnableIcronNetworkInterfaceResponse EnableIcronNetworkInterfaceSync(AutoDiscoverEnableIcronNetworkInterfaceRequest request)
        {
            return AsyncHelper.RunSync(() => EnableIcronNetworkInterface(request));
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Releases the handler only on an explicit Dispose call. The flag makes repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    WindowsManagement.Log -= Util_Log;
                    if (_rabbitHandler != null)
                    {
                        _rabbitHandler.Dispose();
                        // Nulling the handler makes a second dispose skip it, but any later
                        // request fails with NullReferenceException.
                        _rabbitHandler = null;
                    }
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
