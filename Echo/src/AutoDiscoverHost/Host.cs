/*
 * Runs the auto-discover host. It answers browser requests that arrive over RabbitMQ: blink,
 * reboot, read device and Icron information, change the IP range, and switch devices between
 * manual and DHCP addressing. It also keeps one in-memory StateInfo per device, and each
 * successful change to that state is fanned out. Device data comes from the configuration server,
 * addresses are reserved and released through the IPRepository held in HostConfiguration, and
 * changes are pushed through the IxtaRio requestor or sent straight to Icrons through the Icron
 * requestor. Set-IP work runs in the background: BuildSetIP gathers connected devices,
 * GetSetIPInfo picks target addresses, PerformSetIP runs at most six devices at once, and
 * PerformSetIPIndividual sets the Icron, then the device, reboots, pings and records the result,
 * retrying failures for up to three rounds. Configuration-server add, update and delete events
 * keep reservations and state in step between requests.
 */
using Echo.IxtaRio.Requestor;
using Echo.IxtaRio.Translator;
using Echo.AutoDiscoverUtilities;
using Echo.Configuration;
using Echo.ConfigurationRabbitMQ;
using Echo.Messages;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.IxtaRio.EventArgs.Fanout;
using Echo.Messages.AutoDiscover;
using Echo.Messages.AutoDiscover.Fanout;
using Echo.Messages.AutoDiscover.Requests;
using Echo.Messages.AutoDiscover.Responses;
using Echo.Messages.Config;
using Echo.Messages.Config.EventArgs.Fanout;
using Echo.Messages.Config.Responses;
using Echo.Messages.Enums;
using Echo.Messages.Icron.Requests;
using Echo.Messages.Icron.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.MessageProcessor;
using Echo.Tracing;
using Echo.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using static Echo.Utilities.RabbitHandler;

namespace Echo.AutoDiscoverHost
{
    /// <summary>
    /// Holds the requestors, listeners and RabbitHandler it is given, and disposes them.
    /// HostConfiguration (with its IPRepository) and HostDeviceState are the shared state that
    /// request handlers, background set-IP tasks and configuration events all read and write, often
    /// from several threads at once.
    /// </summary>
    public class Host : IDisposable
    {
        #region Properties
        /// <summary>
        /// Created in each constructor and used to subscribe, reply, fan out state changes and
        /// trace. Dispose sets it to null, which is why several trace calls reach it through the ?.
        /// operator.
        /// </summary>
        private RabbitHandler _rabbitHandler;
        /// <summary>
        /// Device-side calls: set property, set IP, set Icron IP, reboot and per-device Icron
        /// lookups. It stays null when the tracer-only constructor is used.
        /// </summary>
        private ITranslatorRequestor _ixtaRio;
        /// <summary>
        /// Raises device disconnected, connected and info-available events. PerformSetIPIndividual
        /// attaches to these events for the time it waits on a reboot.
        /// </summary>
        private Listener _ixtaRioListener;
        /// <summary>
        /// Talks to the Icron server directly: device lists, DHCP and static commands, pings and
        /// configuration reads. Several reads of the device list are preceded by a request built
        /// with GetFromXUSBNet set to true.
        /// </summary>
        private Icron.Requestor.ITranslatorRequestor _icronRequestor;
        /// <summary>
        /// Configuration server client. Every call made through it passes _encryptedAuthToken
        /// unchanged.
        /// </summary>
        private IConfigurationRequestor _configurationSender;
        /// <summary>
        /// Its added, updated and deleted events drive ReserveIP, state refresh and IP release.
        /// Dispose removes those handlers before it disposes the listener.
        /// </summary>
        private RabbitMQConfigurationListener _configurationListener;
        /// <summary>
        /// Sent as-is with each configuration-server call. It is an empty string on the tracer-only
        /// path.
        /// </summary>
        private string _encryptedAuthToken;
        /// <summary>
        /// Group size used by ChunkList when Icron lookups fall back to the IxtaRio server.
        /// </summary>
        private const int IXTARIO_MESSAGE_LIMIT = 6;
        /// <summary>
        /// Holds the IPRepository that reserves, hands out and releases addresses. A new instance
        /// replaces it each time LoadHostConfiguration runs.
        /// </summary>
        public HostConfiguration HostConfiguration { get; private set; }
        /// <summary>
        /// Per-device state, keyed by IxtaRio device ID. LoadDeviceState replaces it and moves the
        /// StateChangeEvent subscription to the new instance.
        /// </summary>
        public HostDeviceState HostDeviceState { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Host"/> class.
        /// For AutoDiscover browser to have access to methods
        /// </summary>
        /// <param name="tracer">The tracer.</param>
        public Host(ITracer tracer)
        {
            // No message processor or serializer is given, and SubscribeToRequests is never called
            // on this path, so no bus request reaches this instance.
            this._rabbitHandler = new RabbitHandler(GetType().Name, tracer, null, null);
            this._ixtaRio = null;
            this._ixtaRioListener = null;
            this._icronRequestor = null;
            this._configurationSender = null;
            this._configurationListener = null;
            this._encryptedAuthToken = string.Empty;
             
            // Starts with a configuration that has no device map. HostDeviceState stays null until
            // LoadDeviceState is called.
            this.HostConfiguration = new HostConfiguration(this._rabbitHandler.Tracer);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Host"/> class.
        /// </summary>
        /// <param name="ixtaRio">The ixtario</param>
        /// <param name="ixtaRioListener">The ixtario listener</param>
        /// <param name="icron">The Icron server requestor</param>
        /// <param name="configurationListener">The RabbitMQ configuration listener</param>
        /// <param name="configurationSender">The configuration sender</param>
        public Host(
            ITracer tracer,
            Echo.MessageProcessor.IMessageProcessor messageProcessor, 
            Echo.MessageSerializerDeserializer.IMessageSerializerDeserializer messageSerializerDeserializer,
            ITranslatorRequestor ixtaRio,
            Listener ixtaRioListener,
            Icron.Requestor.ITranslatorRequestor icronRequestor,
            RabbitMQConfigurationListener configurationListener,
            IConfigurationRequestor configurationSender,
            string encryptedAuthToken)
        {
            this._rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            // WindowsManagement.Log is a static event, so Dispose has to remove this handler;
            // otherwise the static event keeps this Host reachable.
            WindowsManagement.Log += Util_Log;
            this._ixtaRio = ixtaRio;
            this._ixtaRioListener = ixtaRioListener;
            this._icronRequestor = icronRequestor;
            this._configurationSender = configurationSender;
            this._configurationListener = configurationListener;
            // These three handlers read HostDeviceState and HostConfiguration, which are only
            // assigned once LoadHostConfiguration below has run.
            this._configurationListener.OnDeviceAddedEvent += _configurationListener_OnDeviceAddedEvent;
            this._configurationListener.OnDeviceUpdatedEvent += _configurationListener_OnDeviceUpdatedEvent;
            this._configurationListener.OnDeviceDeletedEvent += _configurationListener_OnDeviceDeletedEvent;
            this._encryptedAuthToken = encryptedAuthToken;

            // Needs _configurationSender and _encryptedAuthToken, so it must come after they are
            // assigned. SubscribeToRequests comes after it, so request handlers find configuration
            // and state already loaded.
            LoadHostConfiguration();
            SubscribeToRequests();
        }

        public void LoadHostConfiguration()
        {
            // IPRepository.LogEvent is a static event shared across repositories; Dispose removes
            // this handler again.
            Echo.AutoDiscoverUtilities.IPRepository.LogEvent += IPRepository_LogEvent;
            Dictionary<string, string> devices = new Dictionary<string, string>();
            List<DeviceObject> deviceList = new List<DeviceObject>();
            // Mock devices are left out. When the call fails, both the dictionary and the device
            // list stay empty, so the host starts with no reservations and no device state.
            var getAllDevicesResponse = this._configurationSender.GetAllDevicesNoLicense(this._encryptedAuthToken);
            if (getAllDevicesResponse.IsSuccess)
            {
                deviceList = getAllDevicesResponse.Devices?.Where(d => d.MockDevice == false).ToList();
                // The map pairs each device's dashed MAC, and its Icron's dashed MAC, with the
                // current IP, and it seeds the new HostConfiguration's reservations.
                devices = DevicesToDictionary(deviceList);
            }

            this.HostConfiguration = new HostConfiguration(this._rabbitHandler.Tracer, devices);

            // State is built from the same device list as the reservations, so both start from one
            // snapshot of the configuration server.
            LoadDeviceState(deviceList);
        }

        private void LoadDeviceState(List<DeviceObject> deviceList)
        {
            // The old state object is unsubscribed and disposed before the new one is wired up, so
            // only one instance at a time sends fan-out messages through this host.
            DisposeHostDeviceState();
            this.HostDeviceState = new HostDeviceState(this._rabbitHandler.Tracer);
            HostDeviceState.StateChangeEvent += HostDeviceState_StateChangeEvent;

            foreach (var device in deviceList)
            {
                InitializeDeviceState(device);
                // Both states are forced to Ready after InitializeDeviceState, so a fresh load
                // never leaves a device in a busy step.
                this.HostDeviceState.UpdateDeviceState(device.DeviceID, AutoDiscoverHostState.Ready);
                this.HostDeviceState.UpdateIcronState(device.DeviceID, AutoDiscoverHostState.Ready);
            }
        }

        public void LoadDeviceState()
        {
            // Same reset as the list overload, but the new state starts empty. Devices are added
            // later by InitializeDeviceState, through configuration events or a device-info
            // request.
            DisposeHostDeviceState();
            this.HostDeviceState = new HostDeviceState(this._rabbitHandler.Tracer);
            HostDeviceState.StateChangeEvent += HostDeviceState_StateChangeEvent;
        }

        /// <summary>
        /// Initializes the state of the device.
        /// </summary>
        /// <param name="device">The device.</param>
        private void InitializeDeviceState(DeviceObject device)
        {
            // A null device comes from callers that look a device up with FirstOrDefault and pass
            // on whatever they got.
            if (device == null)
            {
                return;
            }

            var currentState = this.HostDeviceState.GetState(device.DeviceID);
            // The new StateInfo is built from the configuration server's device data on top of any
            // stored state. Comparing it with currentState below shows whether the network
            // settings changed since the state was last written.
            var state = DeviceObjectToStateInfo(device);

            if (currentState == null)
            {
                // Entity type: Transmitter only when IsTransmitter is set and IsReceiver is not,
                // Receiver only for the reverse, and Both otherwise, including a device flagged as
                // neither.
                this.HostDeviceState.AddState(device.DeviceID, device.Configuration?.DeviceName, entityType: device.IsTransmitter && !device.IsReceiver ? EntityTypeEnum.Transmitter : (device.IsReceiver && !device.IsTransmitter ? EntityTypeEnum.Receiver : EntityTypeEnum.Both));
                this.HostDeviceState.UpdateState(device.DeviceID, state);
                this.HostDeviceState.UpdateDeviceState(device.DeviceID, AutoDiscoverHostState.Ready);
                this.HostDeviceState.UpdateIcronState(device.DeviceID, AutoDiscoverHostState.Ready);
            }
            else
            {
                // A difference in any of mode, IP, subnet or gateway sets a device validation
                // error. The else branch tests for the same fixed text, so it clears only a
                // mismatch error this method set and leaves an error from a failed set-IP in
                // place.
                if (currentState.DeviceNetworkMode != state.DeviceNetworkMode || currentState.DeviceIP != state.DeviceIP || currentState.DeviceSubnet != state.DeviceSubnet || currentState.DeviceGateway != state.DeviceGateway)
                {
                    this.HostDeviceState.SetDeviceValidationError(device.DeviceID, "Device network information does not match current state");
                }
                else if (currentState.Error.IsDeviceValidationError && currentState.Error.DeviceValidationErrorMessage == "Device network information does not match current state")
                {
                    this.HostDeviceState.ClearDeviceValidationError(device.DeviceID);
                }

                // The same rule for the Icron, with its own fixed message. ClearIcronStateError
                // clears a different message, the one left by a failed IxtaRio lookup.
                if (currentState.Icron.Mode != state.Icron.Mode || currentState.Icron.IPAddress != state.Icron.IPAddress || currentState.Icron.Subnet != state.Icron.Subnet || currentState.Icron.Gateway != state.Icron.Gateway)
                {
                    this.HostDeviceState.SetIcronValidationError(device.DeviceID, "USB network information does not match current state");
                }
                else if (currentState.Error.IsIcronValidationError && currentState.Error.IcronValidationErrorMessage == "USB network information does not match current state")
                {
                    this.HostDeviceState.ClearIcronValidationError(device.DeviceID);
                }

                // retain validation state
                state.Error.IsDeviceValidationError = currentState.Error.IsDeviceValidationError;
                state.Error.DeviceValidationErrorMessage = currentState.Error.DeviceValidationErrorMessage;
                state.Error.IsIcronValidationError = currentState.Error.IsIcronValidationError;
                state.Error.IcronValidationErrorMessage = currentState.Error.IcronValidationErrorMessage;

                // UpdateState stores the new object, which carries the validation flags copied
                // just above. ValidateNetworkMismatch then runs on the stored entry.
                this.HostDeviceState.UpdateState(device.DeviceID, state);
                this.HostDeviceState.ValidateNetworkMismatch(device.DeviceID);
            }
        }

        private void _configurationListener_OnDeviceAddedEvent(object sender, DeviceAddedArgs e)
        {
            // The event carries only an ID, so the full device is fetched. A failed fetch or an
            // empty result leaves reservations and state as they were.
            var deviceResponse = _configurationSender.GetDevicesByID(_encryptedAuthToken, e.Added.ID);
            if (deviceResponse.IsSuccess)
            {
                var device = deviceResponse.Devices?.FirstOrDefault();
                if (device != null)
                {
                    // Reservation comes first, so a connected device's current addresses are
                    // registered in the repository before its state entry is created.
                    ReserveIP(device);
                    InitializeDeviceState(device);
                }
            }
        }

        /// <summary>
        /// Releases both the device's and its Icron's IP reservations. The state key is lower-cased
        /// to match the IxtaRio ID form.
        /// </summary>
        private void _configurationListener_OnDeviceDeletedEvent(object sender, DeviceDeletedArgs e)
        {
            foreach (var device in e.Deleted.DeletedDeviceList)
            {
                // The repository is keyed by dashed MAC. An empty Icron MAC is skipped because
                // IxtaRioToMAC would turn it into an empty key.
                HostConfiguration.IPRepository.ReleaseIP(IxtaRioToMAC(device.DeviceID));
                if (!string.IsNullOrEmpty(device.IcronMACAddress))
                {
                    HostConfiguration.IPRepository.ReleaseIP(IxtaRioToMAC(device.IcronMACAddress));
                }

                this.HostDeviceState.RemoveState(device.DeviceID.ToLower());
            }
        }

        private void _configurationListener_OnDeviceUpdatedEvent(object sender, DeviceUpdatedArgs e)
        {
            // Unlike the add handler, nothing is created when no state exists for the device; in
            // that case the update only reserves its IPs.
            var deviceResponse = _configurationSender.GetDevicesByID(_encryptedAuthToken, e.Updated.ID);
            if (deviceResponse.IsSuccess)
            {
                var device = deviceResponse.Devices?.FirstOrDefault();
                if (device != null)
                {
                    ReserveIP(device);

                    StateInfo state = this.HostDeviceState.GetState(device.DeviceID);
                    if (state != null)
                    {
                        // A difference in any of mode, IP, subnet or gateway pushes the new
                        // values. Missing IP configuration compares as null, and DHCP is written
                        // as its mode.
                        if ( state.DeviceNetworkMode != device.NetworkSettings?.IPConfiguration?.Mode || state.DeviceIP != device.NetworkSettings?.IPConfiguration?.IPAddress || state.DeviceSubnet != device.NetworkSettings?.IPConfiguration?.Subnet || state.DeviceGateway != device.NetworkSettings?.IPConfiguration?.Gateway)
                        {
                            HostDeviceState.UpdateDeviceIPInformation(device.DeviceID, device.NetworkSettings?.IPConfiguration?.Mode ?? NetworkMode.DHCP, device.NetworkSettings?.IPConfiguration?.IPAddress, device.NetworkSettings?.IPConfiguration?.Subnet, device.NetworkSettings?.IPConfiguration?.Gateway);
                        }

                        // The Icron compare runs only while the chip is present. The full
                        // UpdateState below still rewrites the Icron fields, including HasIcron,
                        // from the configuration data.
                        if (device.IsIcronChipPresent)
                        {
                            if (state.Icron.Mode != device.Icron?.Mode || state.Icron.IPAddress != device.Icron?.IPAddress || state.Icron.Subnet != device.Icron?.Subnet || state.Icron.Gateway != device.Icron?.Gateway)
                            {
                                HostDeviceState.UpdateIcronIPInformation(device.DeviceID, device.IsIcronChipPresent, device.Icron?.Mode ?? NetworkMode.DHCP, device.Icron?.IPAddress, device.Icron?.Subnet, device.Icron?.Gateway);
                            }
                        }

                        // Written last, so the stored entry ends up matching the configuration
                        // server after the IP-specific updates.
                        HostDeviceState.UpdateState(device.DeviceID, DeviceObjectToStateInfo(device));
                    }
                }
            }
        }

        private void ReserveIP(DeviceObject device)
        {
            // Only CONNECTED devices are reserved; null or any other device state is skipped. When
            // a chip is present, the Icron is reserved under its own dashed MAC and IP.
            if (device != null && device.DeviceState == DeviceState.CONNECTED)
            {
                this.HostConfiguration.IPRepository.RegisterIP(IxtaRioToMAC(device.DeviceID), device.NetworkSettings.IPConfiguration.IPAddress);
                if (device.IsIcronChipPresent)
                {
                    this.HostConfiguration.IPRepository.RegisterIP(IxtaRioToMAC(device.Icron.MACAddress), device.Icron.IPAddress);
                }
            }
        }

        private void HostDeviceState_StateChangeEvent(object sender, StateChange e)
        {
            // Every state change is traced, whether or not it succeeded. Only successful ones are
            // fanned out over the bus.
            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "HostDeviceState_Event", $"{e.EventType} event for {e.StateInfo?.DeviceID} was{(e.Success ? string.Empty : " not")} a success, current StateInfo: {e.StateInfo?.ToString()}");
            if (e.Success)
            {
                this._rabbitHandler.FanoutMessage(e);
            }
        }

        private void IPRepository_LogEvent(object sender, IPRepository.LogInfo e)
        {
            // Repository messages flagged Trace go to TraceType.Trace; the rest go to Debug. The
            // source shown is always the IPRepository type name.
            if (e.Trace)
            {
                this._rabbitHandler?.Trace(TraceType.Trace, typeof(IPRepository).Name, e.Function, e.Text);
            }
            else
            {
                this._rabbitHandler?.Trace(TraceType.Debug, typeof(IPRepository).Name, e.Function, e.Text);
            }
        }

        /// <summary>
        /// WindowsManagement raises a plain EventArgs, so it is cast to WindowsManagement.LogArgs. With an exception it is
        /// traced as an error with the exception; otherwise the message is traced at Error level.
        /// </summary>
        private void Util_Log(object sender, EventArgs e)
        {
            WindowsManagement.LogArgs logArgs = (WindowsManagement.LogArgs)e;
            if (logArgs.Exception != null)
            {
                this._rabbitHandler?.TraceError(logArgs.ClassName, logArgs.FunctionName, logArgs.Exception);
            }
            else
            {
                this._rabbitHandler?.Trace(TraceType.Error, logArgs.ClassName, logArgs.FunctionName, logArgs.Message);
            }
        }

        public string GetAssignedIPs()
        {
            // Entries are joined as "key,value" pairs separated by semicolons. For example, two
            // reservations give "MAC1,IP1;MAC2,IP2", and an empty repository gives an empty
            // string.
            string assignedIPs = string.Join(";", this.HostConfiguration.IPRepository.AssignedIPs.Select(kvp => kvp.Key + "," + kvp.Value));
            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetAssignedIPs", assignedIPs);

            return assignedIPs;
        }

        #region Subscribers
        /// <summary>
        /// Subscribes to requests that come in from browsers
        /// </summary>
        private void SubscribeToRequests()
        {
            // Each subscription is keyed by the full type name returned by Type.ToString, so
            // sender and receiver must use the same namespace and class name for a request to be
            // routed here.
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverBlinkDeviceRequest).ToString(), OnAutoDiscoverBlinkDevice);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverRebootDeviceRequest).ToString(), OnAutoDiscoverRebootDevice);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverGetDeviceInfoRequest).ToString(), OnAutoDiscoverGetDeviceInfo);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverGetMACIPsRequest).ToString(), OnAutoDiscoverGetMACIPs);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverGetStatusRequest).ToString(), OnAutoDiscoverGetStatus);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverEnableDHCPRequest).ToString(), OnAutoDiscoverEnableDHCP);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverUseDHCPRequest).ToString(), OnAutoDiscoverUseDHCP);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverEnableIcronNetworkInterfaceRequest).ToString(), OnAutoDiscoverEnableIcronNetworkInterface);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverSetIPInformationRequest).ToString(), OnAutoDiscoverSetIPInformation);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverSetIndividualIPRequest).ToString(), OnAutoDiscoverSetIndividualIP);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverSetIPRequest).ToString(), OnAutoDiscoverSetIP);
            this._rabbitHandler.Subscribe(typeof(AutoDiscoverUpdateDeviceStateRequest).ToString(), OnUpdateDeviceState);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [update device state].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnUpdateDeviceState(TransportMessage tm)
        {
            // Only the per-device flags change here; no device is contacted, and the reply is
            // SUCCESS whatever IDs are listed.
            AutoDiscoverUpdateDeviceStateRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverUpdateDeviceStateRequest>(tm);

            foreach (var deviceID in request.DeviceIDList)
            {
                AutoDiscoverHostState deviceState = AutoDiscoverHostState.Ready;
                AutoDiscoverHostState icronState = AutoDiscoverHostState.Ready;

                // AssignIP puts the device in AssignDeviceIPInformation and its Icron in
                // StateIPChangeHalt. UseDHCP gives SetDeviceDHCP and StateAutoDiscoverHalt. Any
                // other value leaves both at Ready.
                switch (request.AllowedState)
                {
                    case AutoDiscoverUpdateDeviceStateRequest.AllowedStateEnum.AssignIP:
                        deviceState = AutoDiscoverHostState.AssignDeviceIPInformation;
                        icronState = AutoDiscoverHostState.StateIPChangeHalt;
                        break;
                    case AutoDiscoverUpdateDeviceStateRequest.AllowedStateEnum.UseDHCP:
                        deviceState = AutoDiscoverHostState.SetDeviceDHCP;
                        icronState = AutoDiscoverHostState.StateAutoDiscoverHalt;
                        break;
                    default:
                        break;
                }

                this.HostDeviceState.UpdateDeviceState(deviceID, deviceState);
                this.HostDeviceState.UpdateIcronState(deviceID, icronState);
            }

            AutoDiscoverUpdateDeviceStateResponse response = new AutoDiscoverUpdateDeviceStateResponse(Response.Statuses.SUCCESS, null, null);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover blink device].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private async void OnAutoDiscoverBlinkDevice(TransportMessage tm)
        {
            // The handler is async void, so the bus callback returns at the first await, and the
            // reply is sent once BlinkDevice completes.
            AutoDiscoverBlinkDeviceRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverBlinkDeviceRequest>(tm);
            AutoDiscoverBlinkDeviceResponse response = await BlinkDevice(request.Target, request.Blink);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover reboot device].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverRebootDevice(TransportMessage tm)
        {
            AutoDiscoverRebootDeviceRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverRebootDeviceRequest>(tm);
            // RebootDevice blocks until every target has answered, so this reply already carries
            // each target's result.
            AutoDiscoverRebootDeviceResponse response = RebootDevice(request.TargetList);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover get device information].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverGetDeviceInfo(TransportMessage tm)
        {
            AutoDiscoverGetDeviceInfoRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverGetDeviceInfoRequest>(tm);

            request.DeviceIDList.ForEach(deviceID =>
            {
                // Each requested device is marked busy before the lookup starts.
                // PerformGetDeviceInfo returns them to Ready as each lookup path finishes.
                this.HostDeviceState.UpdateDeviceState(deviceID, AutoDiscoverHostState.GetDeviceInformation);
                this.HostDeviceState.UpdateIcronState(deviceID, AutoDiscoverHostState.GetIcronInformation);
            });

            // The reply is SUCCESS as soon as the background lookup has been started. Results are
            // written into HostDeviceState, which GetStatus reads.
            AutoDiscoverGetDeviceInfoResponse response = GetDeviceInfo(request.DeviceIDList);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover get macips].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverGetMACIPs(TransportMessage tm)
        {
            AutoDiscoverGetMACIPsRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverGetMACIPsRequest>(tm);
            AutoDiscoverGetMACIPsResponse response = GetMACIPs();

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover get status].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverGetStatus(TransportMessage tm)
        {
            AutoDiscoverGetStatusRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverGetStatusRequest>(tm);
            AutoDiscoverGetStatusResponse response = GetStatus();

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover enable dhcp].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverEnableDHCP(TransportMessage tm)
        {
            AutoDiscoverEnableDHCPRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverEnableDHCPRequest>(tm);
            // The MAC goes to the utility exactly as the browser sent it, without conversion to
            // IxtaRio form.
            AutoDiscoverEnableDHCPResponse response = EnableDHCP(request.MACAddress);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover use DHCP].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverUseDHCP(TransportMessage tm)
        {
            // The MACs stay in the browser's form here; BuildSetIP converts each one to IxtaRio
            // form for the configuration lookup.
            AutoDiscoverUseDHCPRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverUseDHCPRequest>(tm);
            AutoDiscoverUseDHCPResponse response = UseDHCP(request.MACAddressList);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover enable icron network interface].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverEnableIcronNetworkInterface(TransportMessage tm)
        {
            // Enable switches the secondary network adapter on or off. Switching it on holds this
            // handler for 20 seconds before the reply is sent.
            AutoDiscoverEnableIcronNetworkInterfaceRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverEnableIcronNetworkInterfaceRequest>(tm);
            AutoDiscoverEnableIcronNetworkInterfaceResponse response = EnableIcronNetworkInterface(request.Enable);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover set IP information].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverSetIPInformation(TransportMessage tm)
        {
            AutoDiscoverSetIPInformationRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverSetIPInformationRequest>(tm);
            AutoDiscoverSetIPInformationResponse response = SetIPInformation(request.StartIP, request.EndIP, request.Subnet, request.Gateway);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover set individual IP].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private async void OnAutoDiscoverSetIndividualIP(TransportMessage tm)
        {
            AutoDiscoverSetIndividualIPRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverSetIndividualIPRequest>(tm);
            // Only the device lookup is awaited. The address change itself runs in the background,
            // so a SUCCESS reply does not mean the device has already been re-addressed.
            AutoDiscoverSetIndividualIPResponse response = await SetIndividualIP(request.MACAddress, request.IP, request.IcronIP, request.Subnet, request.Gateway);

            this._rabbitHandler.SendResponse(response, tm);
        }

        /// <summary>
        /// Called when the AutoDiscover browser requests to [auto discover set IP].
        /// </summary>
        /// <param name="tm">The TransportMessage.</param>
        private void OnAutoDiscoverSetIP(TransportMessage tm)
        {
            AutoDiscoverSetIPRequest request = this._rabbitHandler.OnRequestResponse<AutoDiscoverSetIPRequest>(tm);
            // The reply is sent before any device is touched. Progress after that is only visible
            // through HostDeviceState.
            AutoDiscoverSetIPResponse response = SetIP(request.MACAddressList);

            this._rabbitHandler.SendResponse(response, tm);
        }
        #endregion

        #region Api Calls
        /// <summary>
        /// Enables the dhcp for this device
        /// </summary>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        private AutoDiscoverEnableDHCPResponse EnableDHCP(string macAddress)
        {
            AutoDiscoverEnableDHCPResponse response = new AutoDiscoverEnableDHCPResponse();

            try
            {
                // On failure, the reply carries the base exception's message and stack trace, and
                // the device list is not fetched.
                Echo.AutoDiscoverUtilities.Util.EnableDHCP(macAddress);
            }
            catch (Exception ex)
            {
                this._rabbitHandler?.TraceError(this.GetType().Name, "EnableDHCP", ex);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.GetBaseException().Message + Environment.NewLine + ex.GetBaseException().StackTrace);
                return response;
            }

            // On success, GetBaseResponse fills in the current device list and IP range. It can
            // still turn the reply into an error if building that data throws.
            response = GetBaseResponse(response) as AutoDiscoverEnableDHCPResponse;

            return response;
        }

        /// <summary>
        /// Gets the device information list from IxtaRio.
        /// </summary>
        /// <param name="deviceIDList"></param>
        /// <returns></returns>
        private AutoDiscoverGetDeviceInfoResponse GetDeviceInfo(List<string> deviceIDList)
        {
            AutoDiscoverGetDeviceInfoResponse response = new AutoDiscoverGetDeviceInfoResponse(Response.Statuses.SUCCESS, null, null);
            try
            {
                PerformGetDeviceInfo(deviceIDList);
            }
            catch (Exception ex)
            {
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.Message);
            }

            return response;
        }

        /// <summary>
        /// Runs in the background and returns at once; exceptions inside the task are not seen by
        /// GetDeviceInfo's catch. Devices without an Icron are cleared right away. Icron data is
        /// read from the Icron server first, and the IxtaRio server is used only for Icrons not
        /// found there.
        /// </summary>
        private void PerformGetDeviceInfo(List<string> deviceIDList)
        {
            Task.Run(async () =>
            {
                // The requested devices' states are refreshed in parallel first, so the HasIcron
                // flags read below come from the configuration server. If the lookup fails, those
                // flags come from whatever state was already stored.
                var getDevicesByIDResponse = await _configurationSender.GetDevicesByIDAsync(_encryptedAuthToken, deviceIDList);
                if (getDevicesByIDResponse.IsSuccess)
                {
                    getDevicesByIDResponse.Devices?.AsParallel().ForAll(device => InitializeDeviceState(device));
                }

                // deviceIDList.Contains matches IDs exactly, so the request must use the same ID
                // form as the state keys for a device to be picked up.
                var deviceStatesWithIcron = this.HostDeviceState.DeviceStates
                    // get only the requested devices that have an Icron
                    .Where(ds => deviceIDList.Contains(ds.Value.DeviceID) && ds.Value.HasIcron)
                    // select the state
                    .Select(ds => ds.Value)
                    .ToList();

                this.HostDeviceState.DeviceStates
                    // get only the requested devices without Icrons
                    .Where(ds => deviceIDList.Contains(ds.Value.DeviceID) && !ds.Value.HasIcron)
                    // select the state
                    .Select(ds => ds.Value)
                    .ToList()
                    // nothing more to get for these devices
                    .ForEach(si =>
                    {
                        this.HostDeviceState.UpdateDeviceState(si.DeviceID, AutoDiscoverHostState.Ready);
                        this.HostDeviceState.UpdateIcronState(si.DeviceID, AutoDiscoverHostState.Ready);
                    });

                // get all Icron information, and update the HostDeviceState
                if (deviceStatesWithIcron.Count > 0)
                {
                    // Maps each device ID to the Icron MAC stored in its state. successList starts
                    // with every such device and loses those the Icron server did not report.
                    var deviceIDMACToGetIcronInformation = deviceStatesWithIcron.ToDictionary(si => si.DeviceID, si => si.Icron.MACAddress);
                    var successList = deviceIDMACToGetIcronInformation.Keys.ToList();

                    // get icron information from the Icron server
                    var remainingDevices = await GetIcronInformationFromIcronServer(deviceIDMACToGetIcronInformation);

                    // for all icrons not found in the Icrons Server
                    if (remainingDevices.Count > 0)
                    {
                        // After this step, successList holds exactly the devices whose Icron was
                        // found on the Icron server.
                        remainingDevices.ForEach(deviceID => successList.Remove(deviceID));

                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "OnAutoDiscoverGetDeviceInfoRequest", $"Getting Icron information for the remaining {remainingDevices.Count} devices from IxtaRio Server");

                        // IxtaRio lookups are sent in groups of 6, with 3 seconds between
                        // groups. For example, 14 remaining devices take three groups and two
                        // 3-second pauses.
                        var deviceIDsToGetIcronInformationFromIxtaRioServerGrouped = ChunkList(remainingDevices);
                        foreach (var deviceIDsToGetIcronInformationFromIxtaRioServerChunk in deviceIDsToGetIcronInformationFromIxtaRioServerGrouped)
                        {
                            // This call is not awaited: it starts its group's lookups and returns
                            // at once, so the 3-second delay is the only spacing between groups.
                            GetIcronInformationFromIxtaRioServer(deviceIDsToGetIcronInformationFromIxtaRioServerChunk);
                            await Task.Delay(3000);
                        }
                    }

                    // devices that were found on the Icron Server are reserved
                    successList.ForEach(deviceID =>
                    {
                        // The device comes from the configuration lookup above. If that lookup
                        // failed or lacks the ID, ReserveIP receives null and skips it, but both
                        // states are still set to Ready.
                        var device = getDevicesByIDResponse.Devices?.FirstOrDefault(d => d.DeviceID == deviceID);
                        ReserveIP(device);

                        this.HostDeviceState.UpdateDeviceState(deviceID, AutoDiscoverHostState.Ready);
                        this.HostDeviceState.UpdateIcronState(deviceID, AutoDiscoverHostState.Ready);
                    });
                }
            });
        }

        /// <summary>
        /// Gets the MA cs and I ps.
        /// </summary>
        /// <returns></returns>
        private AutoDiscoverGetMACIPsResponse GetMACIPs()
        {
            AutoDiscoverGetMACIPsResponse response = new AutoDiscoverGetMACIPsResponse();
            // Adds nothing beyond the common device list and IP range that GetBaseResponse builds.
            response = GetBaseResponse(response) as AutoDiscoverGetMACIPsResponse;
            return response;
        }

        /// <summary>
        /// Set the IP information
        /// </summary>
        /// <param name="startIP"></param>
        /// <param name="endIP"></param>
        /// <param name="subnet"></param>
        /// <param name="gateway"></param>
        /// <returns></returns>
        public AutoDiscoverSetIPInformationResponse SetIPInformation(string startIP, string endIP, string subnet, string gateway)
        {
            AutoDiscoverSetIPInformationResponse response = new AutoDiscoverSetIPInformationResponse();
            List<string> macToReAssignList = new List<string>();
            try
            {
                // The repository receives the current MAC-to-IP map along with the new range. It
                // returns the MACs it reports for reassignment, which go back to the browser in
                // MACToReAssignList.
                Dictionary<string, string> devices = DevicesToDictionary();
                macToReAssignList = this.HostConfiguration.IPRepository.SetIPInformation(startIP, endIP, subnet, gateway, devices);
            }
            catch (DuplicateDeviceException ex)
            {
                this._rabbitHandler?.Trace(TraceType.Error, GetType().Name, "SetIPInformation", ex.Message);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.Message);
                return response;
            }
            catch (Exception ex)
            {
                this._rabbitHandler?.TraceError(GetType().Name, "SetIPInformation", ex);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.GetBaseException().Message + Environment.NewLine + ex.GetBaseException().StackTrace);
                return response;
            }

            response = GetBaseResponse(response, macToReAssignList) as AutoDiscoverSetIPInformationResponse;
            return response;
        }

        /// <summary>
        /// Enables the USB network interface
        /// </summary>
        /// <param name="enable">true enables</param>
        /// <returns></returns>
        private AutoDiscoverEnableIcronNetworkInterfaceResponse EnableIcronNetworkInterface(bool enable)
        {
            AutoDiscoverEnableIcronNetworkInterfaceResponse response = new AutoDiscoverEnableIcronNetworkInterfaceResponse();
            try
            {
                // Enabling blocks this thread for 20 s before the reply, and the device list
                // inside it, are built; disabling returns at once. A failure here is returned in
                // the reply but not traced.
                WindowsManagement.EnableSecondaryNetworkAdapter(this._rabbitHandler.Tracer, enable);
                if (enable)
                {
                    this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "SetIP", "Waiting 20 seconds for the Icron Network Interface to fully enable");
                    System.Threading.Thread.Sleep(20000);
                }
            }
            catch (Exception ex)
            {
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.GetBaseException().Message + Environment.NewLine + ex.GetBaseException().StackTrace);
                return response;
            }

            response = GetBaseResponse(response) as AutoDiscoverEnableIcronNetworkInterfaceResponse;
            return response;
        }

        /// <summary>
        /// Gets the current state of all devices.
        /// </summary>
        /// <returns></returns>
        private AutoDiscoverGetStatusResponse GetStatus()
        {
            return new AutoDiscoverGetStatusResponse(Response.Statuses.SUCCESS, null, null)
            {
                DeviceStates = this.HostDeviceState.DeviceStates.ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
            };
        }

        /// <summary>
        /// Blinks the device.
        /// </summary>
        /// <param name="target">Device MAC address</param>
        /// <param name="blink">Turn blink on or off</param>
        /// <returns></returns>
        private async Task<AutoDiscoverBlinkDeviceResponse> BlinkDevice(string target, bool blink)
        {
            AutoDiscoverBlinkDeviceResponse response = new AutoDiscoverBlinkDeviceResponse() { Status = Response.Statuses.SUCCESS };

            try
            {
                // Setting blink to true writes "1" to the LED node's function value; false writes
                // "8". An IxtaRio failure copies its status and error into the reply.
                var request = new SetPropertyRequest(TargetGroups.NONE, target, "nodes[LED:0].configuration.function.value", blink ? "1" : "8");
                DeviceOrDeviceGroupInformationResponse deviceOrDeviceGroupInformationResponse = await this._ixtaRio.SetProperty(request);
                if (!deviceOrDeviceGroupInformationResponse.IsSuccess)
                {
                    response.Status = deviceOrDeviceGroupInformationResponse.Status;
                    response.Error = deviceOrDeviceGroupInformationResponse.Error;
                }
            }
            catch (Exception ex)
            {
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.Message);
            }

            return response;
        }

        /// <summary>
        /// Reboots the devices specified
        /// </summary>
        /// <param name="targetList"></param>
        /// <returns></returns>
        private AutoDiscoverRebootDeviceResponse RebootDevice(List<string> targetList)
        {
            AutoDiscoverRebootDeviceResponse response = new AutoDiscoverRebootDeviceResponse() { Status = Response.Statuses.SUCCESS };

            // All targets are rebooted concurrently, and Task.WaitAll blocks the calling thread
            // until every one has answered. The lock is needed because the code after each await
            // can run on different threads that add to the shared collection at the same time.
            Task.WaitAll(targetList.Select(async (target) =>
            {
                _rabbitHandler.Trace(TraceType.Debug, GetType().Name, "RebootDevice", "Telling " + target + " to reboot");
                var rebootResponse = await this._ixtaRio.Reboot(new RebootRequest(TargetGroups.NONE, target));
                lock (response.RebootSuccesses)
                    response.RebootSuccesses.Add(target, rebootResponse.ResponseResult?.DeviceErrors ?? new List<DeviceError>());
            }).ToArray());

            return response;
        }

        /// <summary>
        /// Uses the DHCP for the device(s) and Icron specified.
        /// </summary>
        /// <param name="macAddressList">The MAC address list.</param>
        /// <returns></returns>
        private AutoDiscoverUseDHCPResponse UseDHCP(List<string> macAddressList)
        {
            AutoDiscoverUseDHCPResponse response = new AutoDiscoverUseDHCPResponse();

            try
            {
                this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "UseDHCP", "Building task list");
                // IPAddressType.dhcp makes GetSetIPInfo release reservations instead of choosing
                // new addresses, and the Icron is always included when present.
                BuildSetIP(macAddressList, IPAddressType.dhcp).ContinueWith(t => this._rabbitHandler?.TraceError(GetType().Name, "UseDHCP", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "UseDHCP", "Finished with task list");
            }
            catch (Exception ex)
            {
                this._rabbitHandler?.TraceError(GetType().Name, "UseDHCP", ex);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, $"Errors were encountered while setting DHPC: {ex.GetBaseException().Message + Environment.NewLine + ex.GetBaseException().StackTrace}");
                return response;
            }

            response = GetBaseResponse(response) as AutoDiscoverUseDHCPResponse;
            return response;
        }

        /// <summary>
        /// Sets the individual IP.
        /// </summary>
        /// <param name="macAddress">The MAC address.</param>
        /// <param name="ip"></param>
        /// <param name="usbIP">IP Address of the Icron</param>
        /// <param name="subnet"></param>
        /// <param name="gateway"></param>
        /// <returns></returns>
        private async Task<AutoDiscoverSetIndividualIPResponse> SetIndividualIP(string macAddress, string ip, string usbIP, string subnet, string gateway)
        {
            AutoDiscoverSetIndividualIPResponse response = new AutoDiscoverSetIndividualIPResponse() { Status = Response.Statuses.SUCCESS };
            string ixtaRioMAC = MACToIxtaRio(macAddress);

            // The lookup uses the IxtaRio form of the MAC. A failed call and an empty result give
            // different error texts: the first quotes the MAC as sent, the second the IxtaRio
            // form.
            var getDevicesByIDResponse = await this._configurationSender.GetDevicesByIDAsync(this._encryptedAuthToken, MACToIxtaRio(macAddress));
            if (getDevicesByIDResponse.IsSuccess)
            {
                var device = getDevicesByIDResponse.Devices?.FirstOrDefault();
                if (device != null)
                {
                    // Fire-and-forget: the SUCCESS reply can go out before SetIP has reserved any
                    // address.
                    SetIP(macAddress, ip, usbIP, subnet, gateway, device);
                }
                else
                {
                    response.Status = Response.Statuses.ERROR;
                    response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, $"Device {ixtaRioMAC} was not found.");
                }
            }
            else
            {
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, $"Could not find a device with MAC Address of {macAddress}");
            }

            return response;
        }

        /// <summary>
        /// Call IP Repository to set the IP of this device
        /// </summary>
        /// <param name="macAddress">MAC Address of device</param>
        /// <param name="ip">IP address of the device</param>
        /// <param name="usbIP">IP address of the USB</param>
        /// <param name="subnet">Subnet to assign</param>
        /// <param name="gateway">Gateway for the subnet</param>
        /// <param name="device">The device.</param>
        private void SetIP(string macAddress, string ip, string usbIP, string subnet, string gateway, DeviceObject device)
        {
            Task.Run(async () =>
            {
                string fixedMacAddress = MACToIxtaRio(macAddress);
                // An empty ip or usbIP means that part is neither reserved nor changed. With an
                // empty ip and no Icron request, PerformSetIPIndividual finds nothing to set and
                // returns at once.
                bool setDevice = !string.IsNullOrEmpty(ip);
                bool setIcron = !string.IsNullOrEmpty(usbIP);

                if (setDevice)
                {
                    // The device reservation is keyed by macAddress exactly as the caller gave it,
                    // while the Icron reservation uses the dashed form of the Icron's MAC.
                    this.HostConfiguration.IPRepository.RegisterIP(macAddress, ip);
                }

                if (setIcron)
                {
                    this.HostConfiguration.IPRepository.RegisterIP(IxtaRioToMAC(device.Icron.MACAddress), usbIP);
                }

                var setIPInfoList = new List<SetIPInfo>();
                var setIPInfo = new SetIPInfo();
                setIPInfo.SetIPRequest = new SetIPRequest(TargetGroups.NONE, fixedMacAddress, IPAddressType.manual, ip, subnet, gateway);
                // PreviousIP lets SetIPResult restore the old reservation if the manual set fails.
                setIPInfo.PreviousIP = device.NetworkSettings.IPConfiguration.IPAddress;
                if (device.IsIcronChipPresent && setIcron)
                {
                    // The Icron request targets the device's IxtaRio ID, carries the Icron's own
                    // MAC, and records the device's current IP as its previous IP.
                    setIPInfo.SetIcronIPRequest = new SetIcronIPRequest(new SetIPRequest(TargetGroups.NONE, fixedMacAddress, IPAddressType.manual, usbIP, subnet, gateway), device.Icron.MACAddress, device.NetworkSettings.IPConfiguration.IPAddress);
                }

                setIPInfoList.Add(setIPInfo);
                // A single-item list still goes through PerformSetIP, so the Icron list refresh
                // and the 5-second pause apply here as well. The retry list it returns is not
                // used.
                await PerformSetIP(setIPInfoList);
            });
        }

        /// <summary>
        /// Sets the ip.
        /// </summary>
        /// <param name="macAddressList">The MAC address list.</param>
        /// <returns></returns>
        private AutoDiscoverSetIPResponse SetIP(List<string> macAddressList)
        {
            AutoDiscoverSetIPResponse response = new AutoDiscoverSetIPResponse();
            // Never filled, so MACToReAssignList in this reply is always empty.
            List<string> macToReAssignList = new List<string>();

            try
            {
                this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "SetIP", "Building task list");
                BuildSetIP(macAddressList, IPAddressType.manual).ContinueWith(t => this._rabbitHandler?.TraceError(GetType().Name, "SetIP", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "SetIP", "Finished with task list");
            }
            catch (Exception ex)
            {
                this._rabbitHandler?.TraceError(GetType().Name, "SetIP", ex);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.GetBaseException().Message + Environment.NewLine + ex.GetBaseException().StackTrace);
                return response;
            }

            response = GetBaseResponse(response, macToReAssignList) as AutoDiscoverSetIPResponse;
            return response;
        }

        private async Task BuildSetIP(List<string> macAddressList, IPAddressType ipAddressType)
        {
            // Callers such as SetIP and UseDHCP return before these rounds finish. Their try/catch
            // and response only cover starting the work; a later fault is traced.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                // Each round is awaited before the next starts, so rounds never overlap. The
                // lambda reassigns macAddressList, which the loop test below then reads.
                await Task.Run(async () =>
                {
                    var taskList = new List<Task<SetIPInfo>>();
                    // A ConcurrentBag is used because Parallel.ForEach below adds to it from
                    // several threads.
                    var setIPInfoList = new ConcurrentBag<SetIPInfo>();

                    List<DeviceObject> deviceList = new List<DeviceObject>();
                    List<string> ixtaRioIDs = new List<string>();
                    // Device IDs are looked up in IxtaRio form, while the list itself stays in
                    // the caller's MAC form.
                    macAddressList.ForEach(macAddress => ixtaRioIDs.Add(MACToIxtaRio(macAddress)));
                    // Devices are fetched again each round, so later rounds see addresses changed
                    // by earlier ones. Only CONNECTED devices are kept.
                    var getDevicesByIDResponse = this._configurationSender.GetDevicesByID(this._encryptedAuthToken, ixtaRioIDs);
                    if (getDevicesByIDResponse.IsSuccess)
                    {
                        deviceList = getDevicesByIDResponse.Devices.Where(d => d.DeviceState == DeviceState.CONNECTED).ToList();
                    }

                    foreach (var macAddress in macAddressList)
                    {
                        string deviceID = MACToIxtaRio(macAddress);
                        // Matches on the network interface MAC in IxtaRio form, not on
                        // DeviceID.
                        var device = deviceList?.FirstOrDefault(d => d.NetworkInterface.MacAddress == deviceID);
                        if (device != null)
                        {
                            // GetSetIPInfo starts here for each matched device, so address
                            // selection for all of them runs concurrently with the tasks collected
                            // in taskList.
                            taskList.Add(GetSetIPInfo(device, macAddress, IxtaRioToMAC(device.Icron.MACAddress), ipAddressType));
                        }
                        else
                        {
                            string ixtaRioDeviceID = MACToIxtaRio(macAddress);
                            // A requested MAC with no connected match has its busy states cleared
                            // and gets no task. Because PerformSetIP replaces macAddressList with
                            // failures only, this MAC drops out of later rounds.
                            this.HostDeviceState.UpdateDeviceState(ixtaRioDeviceID, AutoDiscoverHostState.Ready);
                            this.HostDeviceState.UpdateIcronState(ixtaRioDeviceID, AutoDiscoverHostState.Ready);
                        }
                    }

                    Parallel.ForEach(taskList, task =>
                    {
                        // task.Result blocks the worker thread until that GetSetIPInfo call
                        // finishes. A null result is skipped.
                        SetIPInfo setIPInfo = task.Result;
                        if (setIPInfo != null)
                        {
                            setIPInfoList.Add(setIPInfo);
                        }
                    });

                    // The list now holds only the MACs PerformSetIP reported as failed. For
                    // example, 5 MACs with 2 failures leave 2 for the next round, and an empty
                    // list ends the loop.
                    macAddressList = await PerformSetIP(setIPInfoList.ToList());
                });

                if (macAddressList.Count == 0)
                {
                    break;
                }

                // attempt < 2 picks the trace text: rounds 0 and 1 will retry, and round 2 is the
                // last one.
                this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "BuildSetIP", $"Failed to set IP information for: {string.Join(", ", macAddressList)}" + $".  {(attempt < 2 ? "Going to attempt to assign IPs again" : "All attempts have been made, sending back to the user")}");
            }

            // set all others to blank
            macAddressList.ForEach(macAddress =>
            {
                // Only MACs that failed all three rounds reach this point. Their states are reset
                // so they leave the busy steps.
                string deviceID = MACToIxtaRio(macAddress);
                this.HostDeviceState.UpdateDeviceState(deviceID, AutoDiscoverHostState.Ready);
                this.HostDeviceState.UpdateIcronState(deviceID, AutoDiscoverHostState.Ready);
            });
        }

        /// <summary>
        /// Gets the set ip information.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="macAddress">The mac address.</param>
        /// <param name="icronMACAddress">The Icron mac address.</param>
        /// <param name="ipAddressType">Type of the ip address.</param>
        /// <returns></returns>
        private async Task<SetIPInfo> GetSetIPInfo(DeviceObject device, string macAddress, string icronMACAddress, IPAddressType ipAddressType)
        {
            var setIPInfo = new SetIPInfo();

            string fixedMacAddress = MACToIxtaRio(macAddress);
            string targetIP = string.Empty;
            string targetIcronIP = string.Empty;
            string subnet = string.Empty;
            string gateway = string.Empty;
            // Starts from the chip flag; it is cleared below when the Icron's current address is
            // kept as it is.
            bool haveIcron = device.IsIcronChipPresent;

            if (ipAddressType == IPAddressType.manual)
            {
                try
                {
                    // An address outside the repository range always gets the next free one. An
                    // address inside the range is kept unless another non-mock device in the
                    // configuration reports the same IP.
                    if (!this.HostConfiguration.IPRepository.IPInformation.InRange(device.NetworkSettings.IPConfiguration.IPAddress))
                    {
                        targetIP = await this.HostConfiguration.IPRepository.GetNextIP(macAddress, false);
                    }
                    else
                    {
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", $"{device.DeviceID} IP of {device.NetworkSettings.IPConfiguration.IPAddress} was found to be in range");

                        var getAllDevicesFromIxtaRioResponse = this._configurationSender.GetAllDevicesNoLicense(this._encryptedAuthToken);
                        if (getAllDevicesFromIxtaRioResponse.IsSuccess)
                        {
                            // For example, device A at an in-range IP that device B also reports
                            // gets a new address; if no other device has that IP, targetIP stays
                            // empty and A keeps its address. A failed configuration call also
                            // leaves targetIP empty, without setting Ready.
                            if (getAllDevicesFromIxtaRioResponse.Devices?.Where(d => !d.MockDevice && d.DeviceID != device.DeviceID).Select(d => d.NetworkSettings?.IPConfiguration?.IPAddress).Contains(device.NetworkSettings.IPConfiguration.IPAddress) ?? false)
                            {
                                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", $"{device.DeviceID} IP of {device.NetworkSettings.IPConfiguration.IPAddress} was found to be a duplicate, so it will be assigned");
                                targetIP = await this.HostConfiguration.IPRepository.GetNextIP(macAddress, false);
                            }
                            else
                            {
                                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", $"{device.DeviceID} IP of {device.NetworkSettings.IPConfiguration.IPAddress} was not found to be a duplicate, so it will be skipped");
                                // Only the device state is reset here; the Icron branch below may
                                // still change the Icron.
                                this.HostDeviceState.UpdateDeviceState(device.DeviceID, AutoDiscoverHostState.Ready);
                            }
                        }
                    }

                    if (haveIcron)
                    {
                        string icronIP = string.Empty;

                        // The Icron server's list is searched by the lower-case IxtaRio form of
                        // the Icron MAC. A missing entry leaves icronIP empty, which differs from
                        // any non-empty configured address and so forces a new one.
                        var getAllDevicesResponse = await _icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest() { GetFromXUSBNet = true });
                        var icronInformationResponse = getAllDevicesResponse.Devices?.FirstOrDefault(d => d.MacAddress.ToLower() == MACToIxtaRio(icronMACAddress));
                        if (icronInformationResponse != null)
                        {
                            icronIP = icronInformationResponse.IP;
                        }

                        // Any disagreement between the Icron server and the configuration assigns
                        // a new Icron address. Only when the two agree are the range and duplicate
                        // checks applied, following the same rules as the device above.
                        if (icronIP != device.Icron.IPAddress)
                        {
                            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", "Icron IP found to be different between Configuration Server and Icron Server, IP will be assigned.  Configuration Server IP: '" + device.Icron.IPAddress + "', Icron Server IP: '" + icronIP + "'");
                            targetIcronIP = await this.HostConfiguration.IPRepository.GetNextIP(icronMACAddress, true);
                        }
                        else
                        {
                            if (!this.HostConfiguration.IPRepository.IPInformation.InRange(device.Icron.IPAddress))
                            {
                                targetIcronIP = await this.HostConfiguration.IPRepository.GetNextIP(icronMACAddress, true);
                            }
                            else
                            {
                                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", $"{device.DeviceID} Icron's IP of {device.Icron.IPAddress} was found to be in range");

                                var getAllDevicesFromIxtaRioResponse = this._configurationSender.GetAllDevicesNoLicense(this._encryptedAuthToken);
                                if (getAllDevicesFromIxtaRioResponse.IsSuccess)
                                {
                                    if (getAllDevicesFromIxtaRioResponse.Devices?.Where(d => !d.MockDevice && d.DeviceID != device.DeviceID).Select(d => d.Icron?.IPAddress).Contains(device.Icron.IPAddress) ?? false)
                                    {
                                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", $"{device.DeviceID} Icron's IP of {device.Icron.IPAddress} was found to be a duplicate, so it will be assigned");
                                        targetIcronIP = await this.HostConfiguration.IPRepository.GetNextIP(icronMACAddress, true);
                                    }
                                    else
                                    {
                                        // Clearing haveIcron means no Icron request is built
                                        // below, so the Icron keeps its current address.
                                        haveIcron = false;
                                        this.HostDeviceState.UpdateIcronState(device.DeviceID, AutoDiscoverHostState.Ready);
                                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", $"{device.DeviceID} Icron's IP of {device.Icron.IPAddress} was not found to be a duplicate, so it will be skipped");
                                    }
                                }
                            }
                        }
                    }

                    // Subnet and gateway always come from the repository's range settings, never
                    // from the device.
                    subnet = this.HostConfiguration.IPRepository.IPInformation.Subnet;
                    gateway = this.HostConfiguration.IPRepository.IPInformation.Gateway;

                    string message1 = string.IsNullOrEmpty(targetIP) ? string.Empty : $"Setting IP for {macAddress} to {targetIP}.";
                    string message2 = haveIcron ? $"{(string.IsNullOrEmpty(targetIP) ? string.Empty : "  ")}Setting IP for {macAddress} Icron to {targetIcronIP}" : "  Not changing Icron because it was not found.";
                    if (!string.IsNullOrEmpty(message1) || !string.IsNullOrEmpty(message2))
                    {
                        this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", message1 + message2);
                    }
                    else
                    {
                        this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfo", $"No change occuring for {device.DeviceID}");
                    }
                }
                catch (IPRepository.UnavailableIPException ex)
                {
                    this._rabbitHandler?.TraceError(GetType().Name, "GetSetIPInfo", ex);
                    this.HostDeviceState.SetDeviceValidationError(device.DeviceID, ex.Message);
                    return setIPInfo;
                }
                catch (Exception ex)
                {
                    this._rabbitHandler?.TraceError(GetType().Name, "GetSetIPInfo", ex);
                    this.HostDeviceState.SetDeviceValidationError(device.DeviceID, ex.Message);
                    return setIPInfo;
                }
            }
            else
            {
                // For DHCP, the reservations are released before anything is sent; the device's
                // current IP is not examined.
                this.HostConfiguration.IPRepository.ReleaseIP(macAddress);
                if (haveIcron)
                {
                    this.HostConfiguration.IPRepository.ReleaseIP(icronMACAddress);
                }

                this._rabbitHandler?.Trace(TraceType.Debug, GetType().Name, "GetSetIPInfoDHCP", $"Telling {macAddress}{(haveIcron ? " and its Icron" : string.Empty)} to use DHCP");
            }

            // In manual mode targetIP is empty when the address is kept, and
            // PerformSetIPIndividual treats an empty manual address as nothing to set for the
            // device.
            setIPInfo.SetIPRequest = new SetIPRequest(TargetGroups.NONE, device.DeviceID, ipAddressType, targetIP, subnet, gateway);
            // PreviousIP is read from the network interface here, whereas the single-device SetIP
            // reads it from the configured IP settings.
            setIPInfo.PreviousIP = device.NetworkInterface.IP.IPAddress;
            // An Icron request is added for DHCP whenever an Icron is present, and for manual only
            // when a new Icron address was chosen.
            if (haveIcron &&
                ((!string.IsNullOrEmpty(targetIcronIP) && ipAddressType == IPAddressType.manual) ||
                 ipAddressType == IPAddressType.dhcp))
            {
                setIPInfo.SetIcronIPRequest = new SetIcronIPRequest(new SetIPRequest(TargetGroups.NONE, device.DeviceID, ipAddressType, targetIcronIP, subnet, gateway), device.Icron.MACAddress, device.Icron.IPAddress);
            }

            return setIPInfo;
        }

        /// <summary>
        /// Performs the set ip to all devices
        /// </summary>
        /// <param name="setIPInfoList"></param>
        private async Task<List<string>> PerformSetIP(List<SetIPInfo> setIPInfoList)
        {
            int chunkSize = 6;
            // At most six tasks start here. For example, 8 entries start 6, and each completion in
            // the loop below starts one of the remaining 2. An empty list starts none and returns
            // an empty list after the refresh and pause.
            int size = chunkSize > setIPInfoList.Count ? setIPInfoList.Count : chunkSize;

            // update the current list of Icrons
            await this._icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest() { GetFromXUSBNet = true });
            // The refresh reply is discarded, and a fixed 5-second pause follows before any device
            // is set.
            await Task.Delay(5000);

            // loop over and set IPs churning through the list so that no more than 6 are calling the Setter API at one time
            var createQueue = new Queue<SetIPInfo>(setIPInfoList);
            var taskList = new List<Task<string>>(chunkSize);
            var finishedTaskList = new List<Task<string>>();
            for (int i = 0; i < size; i++)
            {
                // Dequeue order follows setIPInfoList, which BuildSetIP took from a ConcurrentBag,
                // so start order need not match the requested MAC order.
                taskList.Add(PerformSetIPIndividualAndResetState(createQueue.Dequeue()));
            }

            while (createQueue.Count > 0)
            {
                var finishedTask = await Task.WhenAny(taskList);
                // The finished task is moved out of the list so WhenAny does not keep returning
                // it. The WhenAll below collects its result with the others.
                taskList.Remove(finishedTask);
                // Finished tasks are kept so their results are not lost once they leave taskList.
                finishedTaskList.Add(finishedTask);

                taskList.Add(PerformSetIPIndividualAndResetState(createQueue.Dequeue()));
            }

            // Results of tasks that finished early and of those still running are gathered
            // together. If any task faulted, WhenAll throws, and so does this method.
            var resultList = await Task.WhenAll(finishedTaskList.Concat(taskList));
            List<string> macAddressList = new List<string>();
            // Non-empty results are dashed MACs to retry; empty strings mean that device is done.
            macAddressList.AddRange(resultList.Where(rma => !string.IsNullOrEmpty(rma)).ToList());

            return macAddressList;
        }

        /// <summary>
        /// Performs the set ip to an individual device and clears its state when nothing has to be retried.
        /// </summary>
        /// <param name="setIPInfo">The set IP information.</param>
        /// <returns></returns>
        private async Task<string> PerformSetIPIndividualAndResetState(SetIPInfo setIPInfo)
        {
            string macAddress = await PerformSetIPIndividual(setIPInfo);
            if (string.IsNullOrEmpty(macAddress))
            {
                // Both states return to Ready when there is nothing to retry. A MAC to retry keeps
                // whatever states PerformSetIPIndividual left until BuildSetIP resets them after
                // the last round.
                this.HostDeviceState.UpdateIcronState(setIPInfo.SetIcronIPRequest?.IPRequest.Target, AutoDiscoverHostState.Ready);
                this.HostDeviceState.UpdateDeviceState(setIPInfo.SetIPRequest.Target, AutoDiscoverHostState.Ready);
            }

            return macAddress;
        }

        /// <summary>
        /// Performs the set ip to an individual device.
        /// </summary>
        /// <param name="setIPInfo">The set IP information.</param>
        /// <returns>The MAC address of the device when it has to be retried</returns>
        private async Task<string> PerformSetIPIndividual(SetIPInfo setIPInfo)
        {
            string macAddress = string.Empty;

            // nothing to set
            if (string.IsNullOrEmpty(setIPInfo.SetIPRequest?.Address) && setIPInfo.SetIPRequest?.Type == IPAddressType.manual && setIPInfo.SetIcronIPRequest == null)
            {
                // For example, a manual request whose address was kept and whose Icron was also
                // kept returns here, with no reboot or ping.
                return macAddress;
            }

            DeviceObject device = null;

            try
            {
                SetIndividualIcronInfoResponse setIndividualIcronInfoResponse = null;

                // send managed reset to the Icron first
                if (setIPInfo.SetIcronIPRequest != null)
                {
                    // The Icron is handled before the device, and its state shows whether DHCP or
                    // a manual assignment is in progress.
                    this.HostDeviceState.UpdateIcronState(setIPInfo.SetIcronIPRequest.IPRequest.Target, setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.dhcp ? AutoDiscoverHostState.SetDeviceDHCP : AutoDiscoverHostState.AssignDeviceIPInformation);

                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", "Telling Icron for " + setIPInfo.SetIcronIPRequest.IPRequest.Target + " to " + (setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.dhcp ? "use dhcp" : "set manual: IP " + setIPInfo.SetIcronIPRequest.IPRequest.Address + ", Subnet " + setIPInfo.SetIcronIPRequest.IPRequest.Mask + ", Gateway " + setIPInfo.SetIcronIPRequest.IPRequest.Gateway));

                    var random = new Random();
                    // messageID tags the Icron command and appears next to the acknowledgement's
                    // own ID in the trace below.
                    int messageID = random.Next(0, int.MaxValue);

                    // Defaults to ManagedReset rather than Ack. If the Icron is not found on the
                    // Icron server, or the mode is neither DHCP nor Manual, the check below
                    // therefore falls through to the IxtaRio path.
                    AcknowledgeResponse acknowledgeResponse = new AcknowledgeResponse();
                    acknowledgeResponse.Command = Commands.RESET_DEVICE;

                    var getAllDevicesResponse = await _icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest());
                    // The Icron is matched by lower-case MAC against the IxtaRio form of its MAC.
                    // This request leaves GetFromXUSBNet unset.
                    var icronInformationResponse = getAllDevicesResponse.Devices?.FirstOrDefault(d => d.MacAddress.ToLower() == MACToIxtaRio(setIPInfo.SetIcronIPRequest.IcronMACAddress));
                    if (icronInformationResponse != null)
                    {
                        if (setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.dhcp)
                        {
                            // The broadcast address of the repository's range is passed along with
                            // the command.
                            acknowledgeResponse = await _icronRequestor.UseDhcp(new UseDhcpRequest(messageID, setIPInfo.SetIcronIPRequest.IcronMACAddress, this.HostConfiguration.IPRepository.IPInformation.Broadcast));
                        }
                        else if (setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.manual)
                        {
                            acknowledgeResponse = await _icronRequestor.UseStaticIP(new UseStaticIPRequest(messageID, setIPInfo.SetIcronIPRequest.IcronMACAddress, setIPInfo.SetIcronIPRequest.IPRequest.Address, setIPInfo.SetIcronIPRequest.IPRequest.Mask, setIPInfo.SetIcronIPRequest.IPRequest.Gateway, this.HostConfiguration.IPRepository.IPInformation.Broadcast));
                        }
                    }

                    // if it wasn't found or was not acknowledged, tell IxtaRio to set it
                    if (acknowledgeResponse.Command != Commands.ACKNOWLEDGE)
                    {
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"MessageID {messageID}:{acknowledgeResponse.MessageID} Setting Icron ({setIPInfo.SetIcronIPRequest.IcronMACAddress}) for {setIPInfo.SetIcronIPRequest.IPRequest.Target} to {setIPInfo.SetIcronIPRequest.IPRequest.Type}: {acknowledgeResponse.Command}.  Setting IP information through IxtaRio Server");

                        // The IxtaRio reply becomes the Icron result. A failure here is only
                        // traced; it is acted on later through IsSuccess and, for manual mode,
                        // PerformIcronPing.
                        setIndividualIcronInfoResponse = await this._ixtaRio.SetIcronIP(setIPInfo.SetIcronIPRequest);

                        if (!setIndividualIcronInfoResponse.IsSuccess)
                        {
                            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Failed to set IP information for {setIPInfo.SetIcronIPRequest.IPRequest.Target} Icron: Error {setIndividualIcronInfoResponse.Error?.Error}, Message '{setIndividualIcronInfoResponse.Error?.Message}'");
                        }
                    }
                    else
                    {
                        // On ACKNOWLEDGE, a success response is built from the requested values
                        // and the Icron request's previous IP, in the same shape an IxtaRio reply
                        // would have.
                        setIndividualIcronInfoResponse = new SetIndividualIcronInfoResponse(Response.Statuses.SUCCESS, null, null);
                        setIndividualIcronInfoResponse.IcronInfo = new IcronInfo(setIPInfo.SetIcronIPRequest.IPRequest.Target, setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.dhcp ? NetworkMode.DHCP : NetworkMode.MANUAL, setIPInfo.SetIcronIPRequest.IPRequest.Address, setIPInfo.SetIcronIPRequest.IPRequest.Mask, setIPInfo.SetIcronIPRequest.IPRequest.Gateway);
                        setIndividualIcronInfoResponse.PreviousIP = setIPInfo.SetIcronIPRequest.PreviousIP;
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Setting Icron ({setIPInfo.SetIcronIPRequest.IcronMACAddress}) for {setIPInfo.SetIcronIPRequest.IPRequest.Target} to {setIPInfo.SetIcronIPRequest.IPRequest.Type}: {acknowledgeResponse.Command}");
                    }
                }

                DeviceOrDeviceGroupInformationResponse deviceOrDeviceGroupInformationResponse = null;
                // The device request goes out for DHCP, and for manual only when an address was
                // chosen. A kept manual address goes to the configuration lookup in the else
                // branch instead.
                if ((!string.IsNullOrEmpty(setIPInfo.SetIPRequest.Address) && setIPInfo.SetIPRequest.Type == IPAddressType.manual) || setIPInfo.SetIPRequest.Type == IPAddressType.dhcp)
                {
                    // The device state shows the step in progress while the IxtaRio call runs.
                    this.HostDeviceState.UpdateDeviceState(setIPInfo.SetIPRequest.Target, setIPInfo.SetIPRequest.Type == IPAddressType.dhcp ? AutoDiscoverHostState.SetDeviceDHCP : AutoDiscoverHostState.AssignDeviceIPInformation);

                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", "Telling Device " + setIPInfo.SetIPRequest.Target + " to " + (setIPInfo.SetIPRequest.Type == IPAddressType.dhcp ? "use dhcp" : "set manual: IP " + setIPInfo.SetIPRequest.Address + ", Subnet " + setIPInfo.SetIPRequest.Mask + ", Gateway " + setIPInfo.SetIPRequest.Gateway));
                    deviceOrDeviceGroupInformationResponse = await this._ixtaRio.SetIP(setIPInfo.SetIPRequest);
                    if (deviceOrDeviceGroupInformationResponse.IsSuccess)
                    {
                        // IxtaRio can succeed overall yet list per-device errors. For a manual
                        // request, each error rolls back reservations, and the device MAC is
                        // returned for retry before any reboot or ping.
                        if (deviceOrDeviceGroupInformationResponse.ResponseResult.Error != null && deviceOrDeviceGroupInformationResponse.ResponseResult.Error?.Count > 0)
                        {
                            foreach (var deviceError in deviceOrDeviceGroupInformationResponse.ResponseResult.Error)
                            {
                                string message = $"DeviceError: {deviceError.DeviceID}, {deviceError.Message}, {deviceError.Reason}";
                                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"{message}");

                                if (setIPInfo.SetIPRequest.Type == IPAddressType.manual)
                                {
                                    // The device object built from the error supplies the MACs and
                                    // mode that SetIPResult uses below.
                                    device = DeviceObject.CreateWithError(deviceError);
                                    DeviceInfo errorDeviceInfo = DeviceObjectToDeviceInfo(device);

                                    if (setIPInfo.SetIcronIPRequest != null)
                                    {
                                        // The Icron is still pinged, so its own result is recorded
                                        // separately from the device failure.
                                        setIndividualIcronInfoResponse = await PerformIcronPing(setIPInfo.SetIcronIPRequest.IPRequest, setIPInfo.SetIcronIPRequest.IcronMACAddress, setIndividualIcronInfoResponse);

                                        DeviceInfo icronDeviceInfo = DeviceObjectToDeviceInfo(device);
                                        icronDeviceInfo.IP = setIndividualIcronInfoResponse.IcronInfo?.IP;
                                        icronDeviceInfo.DeviceNetworkMode = setIndividualIcronInfoResponse.IcronInfo?.NetworkMode ?? NetworkMode.DHCP;
                                        icronDeviceInfo.ErrorMessage = setIndividualIcronInfoResponse.ErrorMessage;
                                        icronDeviceInfo.TargetNetworkMode = setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.dhcp ? NetworkMode.DHCP : NetworkMode.MANUAL;

                                        if (setIndividualIcronInfoResponse.IsSuccess)
                                        {
                                            this.HostDeviceState.UpdateIcronIPInformation(setIPInfo.SetIcronIPRequest.IPRequest.Target, device.IsIcronChipPresent, icronDeviceInfo.TargetNetworkMode, icronDeviceInfo.IP, setIndividualIcronInfoResponse.IcronInfo?.Subnet, setIndividualIcronInfoResponse.IcronInfo?.Gateway);
                                            this.HostDeviceState.ClearIcronValidationError(setIPInfo.SetIcronIPRequest.IPRequest.Target);
                                            await UpdateConfigurationIcron(setIndividualIcronInfoResponse.IcronInfo);
                                        }
                                        else
                                        {
                                            this.HostDeviceState.SetIcronValidationError(setIPInfo.SetIcronIPRequest.IPRequest.Target, icronDeviceInfo.ErrorMessage);
                                        }

                                        errorDeviceInfo.TargetNetworkMode = setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.dhcp ? NetworkMode.DHCP : NetworkMode.MANUAL;
                                        // The Icron reservation is rolled back or released
                                        // according to the Icron's own result.
                                        SetIPResult(setIndividualIcronInfoResponse.IsSuccess, errorDeviceInfo.DeviceNetworkMode, errorDeviceInfo.IcronMACAddress, setIPInfo.SetIcronIPRequest.PreviousIP);
                                    }

                                    UpdateDeviceErrorState(setIPInfo.SetIPRequest.Target, device, " was not found from IxtaRio");

                                    errorDeviceInfo.TargetNetworkMode = setIPInfo.SetIPRequest.Type == IPAddressType.dhcp ? NetworkMode.DHCP : NetworkMode.MANUAL;
                                    // The device part is always treated as failed here, so when
                                    // the reported mode is MANUAL the new reservation is released
                                    // and the previous IP is registered again.
                                    SetIPResult(false, errorDeviceInfo.DeviceNetworkMode, errorDeviceInfo.MACAddress, setIPInfo.PreviousIP);
                                }
                            }

                            if (setIPInfo.SetIPRequest.Type == IPAddressType.manual)
                            {
                                // Returns the dashed MAC so BuildSetIP retries this device in the
                                // next round.
                                return IxtaRioToMAC(setIPInfo.SetIPRequest.Target);
                            }
                        }

                        if (setIPInfo.SetIPRequest.Type == IPAddressType.manual)
                        {
                            // The first device in the reply is compared with what was sent. Any
                            // difference in IP, subnet, gateway or mode turns the response into an
                            // IO_ERROR, which later sets a validation error and a retry.
                            device = deviceOrDeviceGroupInformationResponse.ResponseResult.Devices?.FirstOrDefault();
                            if (device != null)
                            {
                                if (setIPInfo.SetIcronIPRequest != null)
                                {
                                    // The Icron settings from the earlier step are attached to the
                                    // device object before the comparison below.
                                    device.Icron = new IcronObject(setIndividualIcronInfoResponse.IcronInfo.NetworkMode, setIndividualIcronInfoResponse.IcronInfo.IP, setIndividualIcronInfoResponse.IcronInfo.Subnet, setIndividualIcronInfoResponse.IcronInfo.Gateway, USBFiltering.ALLOWALL, IcronObject.UpdateFunction.IP);
                                }

                                if (device.NetworkSettings.IPConfiguration.IPAddress != setIPInfo.SetIPRequest.Address || device.NetworkSettings.IPConfiguration.Subnet != setIPInfo.SetIPRequest.Mask || device.NetworkSettings.IPConfiguration.Gateway != setIPInfo.SetIPRequest.Gateway || (setIPInfo.SetIPRequest.Type == IPAddressType.dhcp ? device.NetworkSettings.IPConfiguration.Mode != NetworkMode.DHCP : device.NetworkSettings.IPConfiguration.Mode != NetworkMode.MANUAL))
                                {
                                    string message = $"Device {device.DeviceID} network settings do not match what was supposed to be set.  Device values:  NetworkMode: {device.NetworkSettings.IPConfiguration.Mode}, IP: {device.NetworkSettings.IPConfiguration.IPAddress}, Subnet: {device.NetworkSettings.IPConfiguration.Subnet}, Gateway: {device.NetworkSettings.IPConfiguration.Gateway}.  Set values:  NetworkMode: {setIPInfo.SetIPRequest.Type}, IP: {setIPInfo.SetIPRequest.Address}, Subnet: {setIPInfo.SetIPRequest.Mask}, Gateway: {setIPInfo.SetIPRequest.Gateway}";
                                    deviceOrDeviceGroupInformationResponse.Status = Response.Statuses.ERROR;
                                    deviceOrDeviceGroupInformationResponse.Error = new ResponseError(ResponseError.Errors.IO_ERROR, message);
                                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", message);
                                }
                            }
                            else
                            {
                                // A reply with no device is only traced; the response stays
                                // successful.
                                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Device {setIPInfo.SetIPRequest.Target} was not found");
                            }
                        }
                    }
                    else
                    {
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Failed to set IP information for {setIPInfo.SetIPRequest.Target}: Error {deviceOrDeviceGroupInformationResponse.Error?.Error}, Message '{deviceOrDeviceGroupInformationResponse.Error?.Message}'");
                    }
                }
                else
                {
                    // No device request was sent, so the device object comes from the
                    // configuration server, which lets the Icron result still be recorded against
                    // it.
                    var getDevicesResponse = await this._configurationSender.GetDevicesByIDAsync(this._encryptedAuthToken, setIPInfo.SetIPRequest.Target);
                    if (getDevicesResponse.IsSuccess)
                    {
                        device = getDevicesResponse.Devices?.FirstOrDefault();
                        if (setIPInfo.SetIcronIPRequest != null)
                        {
                            device.Icron = new IcronObject(setIndividualIcronInfoResponse.IcronInfo.NetworkMode, setIndividualIcronInfoResponse.IcronInfo.IP, setIndividualIcronInfoResponse.IcronInfo.Subnet, setIndividualIcronInfoResponse.IcronInfo.Gateway, USBFiltering.ALLOWALL, IcronObject.UpdateFunction.IP);
                        }
                    }
                }

                // give it time to throw the StateChange event in case it was in Busy earlier and got a success 
                await Task.Delay(5000);

                // These flags are set by listener events on other threads and read by the loop
                // below. The handlers match only this device's IxtaRio ID.
                bool disconnected = false;
                bool connected = false;
                bool infoAvailable = false;

                EventHandler<DeviceDisconnectedArgs> deviceDisconnectedEvent = (s, e) => { if (e.DeviceID == ((SetRequest)setIPInfo.SetIPRequest).Target) { disconnected = true; } };
                EventHandler<DeviceConnectedArgs> deviceConnectedEvent = (s, e) => { if (e.DeviceID == ((SetRequest)setIPInfo.SetIPRequest).Target) { connected = true; } };
                EventHandler<DeviceInfoAvailableArgs> deviceInfoAvailableEvent = (s, e) => { if (e.DeviceID == ((SetRequest)setIPInfo.SetIPRequest).Target) { infoAvailable = true; } };
                // Handlers are attached before the reboot request so its events can be seen, and
                // they are removed right after the wait.
                this._ixtaRioListener.DeviceDisconnectedEvent += deviceDisconnectedEvent;
                this._ixtaRioListener.DeviceConnectedEvent += deviceConnectedEvent;
                this._ixtaRioListener.DeviceInfoAvailableEvent += deviceInfoAvailableEvent;

                // reboot the device
                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", "Telling Device " + setIPInfo.SetIPRequest.Target + " to reboot");

                var rebootResponse = await this._ixtaRio.Reboot(new RebootRequest(TargetGroups.NONE, setIPInfo.SetIPRequest.Target));
                // A failed reboot is only traced; the wait below still runs until its timeout.
                if (!rebootResponse.IsSuccess)
                {
                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Failed to reboot {setIPInfo.SetIPRequest.Target}: Error {rebootResponse.Error?.Error}, Message '{rebootResponse.Error?.Message}'");
                }

                // wait for full reboot (disconnected, connected and info available)
                int currentWait = 0;
                int millisecondsTimeout = 500;
                int maxWait = 30000;
                // Polls every 500 ms until all three events have been seen. currentWait passes
                // 30000 on the 61st poll, so the wait ends after about 30.5 s.
                while (!(disconnected && connected && infoAvailable))
                {
                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", "Waiting for " + setIPInfo.SetIPRequest.Target + " to reboot.");
                    await Task.Delay(millisecondsTimeout);

                    currentWait += millisecondsTimeout;
                    if (currentWait > maxWait)
                    {
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Device {setIPInfo.SetIPRequest.Target} did not reboot within {maxWait / 1000} seconds, going to{(setIPInfo.SetIPRequest.Type == IPAddressType.manual || setIPInfo.SetIcronIPRequest?.IPRequest.Type == IPAddressType.manual ? " try and ping" : " continue")} anyway");
                        break;
                    }
                }

                // Removal must happen on every path through the wait; otherwise the lambdas stay
                // attached to the long-lived listener.
                this._ixtaRioListener.DeviceDisconnectedEvent -= deviceDisconnectedEvent;
                this._ixtaRioListener.DeviceConnectedEvent -= deviceConnectedEvent;
                this._ixtaRioListener.DeviceInfoAvailableEvent -= deviceInfoAvailableEvent;

                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Done waiting for Device {setIPInfo.SetIPRequest.Target} to reboot.  Disconnected: {disconnected}, Connected: {connected}, DeviceInfoAvailable: {infoAvailable}");

                // Only a manual device address is pinged, since with DHCP the device's new address
                // is not known here.
                if ((setIPInfo.SetIPRequest.Type == IPAddressType.manual) && !string.IsNullOrEmpty(setIPInfo.SetIPRequest.Address))
                {
                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", "Pinging Device " + setIPInfo.SetIPRequest.Target + " IP: " + setIPInfo.SetIPRequest.Address);
                    // A failed ping turns the device response into an IO_ERROR. That response
                    // exists here because a manual request with an address was sent to IxtaRio
                    // above.
                    var pingSuccess = await PerformPing(setIPInfo.SetIPRequest.Address);
                    if (!pingSuccess)
                    {
                        string message = "Failed to ping address " + setIPInfo.SetIPRequest.Address + " for Device " + setIPInfo.SetIPRequest.Target;
                        deviceOrDeviceGroupInformationResponse.Status = Response.Statuses.ERROR;
                        deviceOrDeviceGroupInformationResponse.Error = new ResponseError(ResponseError.Errors.IO_ERROR, message);
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", message);
                    }
                }

                if (setIPInfo.SetIcronIPRequest?.IPRequest.Type == IPAddressType.manual)
                {
                    // check if Icron is pingable after changing from DHCP
                    setIndividualIcronInfoResponse = await PerformIcronPing(setIPInfo.SetIcronIPRequest.IPRequest, setIPInfo.SetIcronIPRequest.IcronMACAddress, setIndividualIcronInfoResponse);
                }

                if (device == null)
                {
                    // still have not found it, probably because it's not sitting on the LAN
                    var getDevicesResponse = await this._configurationSender.GetDevicesByIDAsync(this._encryptedAuthToken, setIPInfo.SetIPRequest.Target);
                    if (getDevicesResponse.IsSuccess)
                    {
                        // This fetch fills in the device when neither the IxtaRio reply nor the
                        // configuration lookup above produced one.
                        device = getDevicesResponse.Devices?.FirstOrDefault();
                    }
                    else
                    {
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Device {setIPInfo.SetIPRequest.Target} was not found");
                    }

                    // The Icron object is attached only for a DHCP Icron on a device without an
                    // error message; other cases are traced and keep the device as fetched.
                    if (device != null && setIPInfo.SetIcronIPRequest?.IPRequest.Type == IPAddressType.dhcp)
                    {
                        if (string.IsNullOrEmpty(device.Error?.Message))
                        {
                            if (setIPInfo.SetIcronIPRequest != null)
                            {
                                device.Icron = new IcronObject(setIndividualIcronInfoResponse.IcronInfo.NetworkMode, setIndividualIcronInfoResponse.IcronInfo.IP, setIndividualIcronInfoResponse.IcronInfo.Subnet, setIndividualIcronInfoResponse.IcronInfo.Gateway, USBFiltering.ALLOWALL, IcronObject.UpdateFunction.IP);
                            }
                        }
                        else
                        {
                            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Not going to update Icron for Device {setIPInfo.SetIPRequest.Target} because it has an error: {device.Error?.Message}");
                        }
                    }
                    else
                    {
                        this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"Device {setIPInfo.SetIPRequest.Target} was not found");
                    }
                }

                DeviceInfo deviceInfo = null;
                if (setIPInfo.SetIcronIPRequest != null)
                {
                    // The Icron result is recorded before the device's. A failure sets an Icron
                    // validation error and makes this device a retry.
                    deviceInfo = DeviceObjectToDeviceInfo(device);
                    deviceInfo.IP = setIndividualIcronInfoResponse.IcronInfo?.IP;
                    deviceInfo.DeviceNetworkMode = setIndividualIcronInfoResponse.IcronInfo?.NetworkMode ?? NetworkMode.DHCP;
                    deviceInfo.ErrorMessage = setIndividualIcronInfoResponse.ErrorMessage;
                    deviceInfo.TargetNetworkMode = setIPInfo.SetIcronIPRequest.IPRequest.Type == IPAddressType.dhcp ? NetworkMode.DHCP : NetworkMode.MANUAL;

                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", $"setIndividualIcronInfoResponse.IsSuccess for device {setIPInfo.SetIcronIPRequest.IPRequest.Target} is: {setIndividualIcronInfoResponse.IsSuccess}");
                    if (setIndividualIcronInfoResponse.IsSuccess)
                    {
                        this.HostDeviceState.UpdateIcronIPInformation(setIPInfo.SetIcronIPRequest.IPRequest.Target, device.IsIcronChipPresent, deviceInfo.TargetNetworkMode, deviceInfo.IP, setIndividualIcronInfoResponse.IcronInfo?.Subnet, setIndividualIcronInfoResponse.IcronInfo?.Gateway);
                        this.HostDeviceState.ClearIcronValidationError(setIPInfo.SetIcronIPRequest.IPRequest.Target);
                        await UpdateConfigurationIcron(setIndividualIcronInfoResponse.IcronInfo);
                    }
                    else
                    {
                        this.HostDeviceState.SetIcronValidationError(setIPInfo.SetIcronIPRequest.IPRequest.Target, deviceInfo.ErrorMessage);
                        macAddress = IxtaRioToMAC(setIPInfo.SetIPRequest.Target);
                    }

                    // SetIPResult uses the Icron's reported mode: a failed MANUAL Icron gets its
                    // old reservation back, and a successful DHCP Icron is released.
                    SetIPResult(setIndividualIcronInfoResponse.IsSuccess, deviceInfo.DeviceNetworkMode, deviceInfo.IcronMACAddress, setIndividualIcronInfoResponse.PreviousIP);
                }

                if ((!string.IsNullOrEmpty(setIPInfo.SetIPRequest.Address) && setIPInfo.SetIPRequest.Type == IPAddressType.manual) || setIPInfo.SetIPRequest.Type == IPAddressType.dhcp)
                {
                    // The device part is recorded under the same rule that decided whether the
                    // device request was sent.
                    deviceInfo = DeviceObjectToDeviceInfo(device);
                    deviceInfo.TargetNetworkMode = setIPInfo.SetIPRequest.Type == IPAddressType.dhcp ? NetworkMode.DHCP : NetworkMode.MANUAL;

                    if (deviceOrDeviceGroupInformationResponse.IsSuccess)
                    {
                        // On success, the device's own connection state sets or clears its error
                        // flags through UpdateDeviceErrorState.
                        UpdateDeviceErrorState(setIPInfo.SetIPRequest.Target, device, " was not found from IxtaRio or Configuration");
                    }
                    else
                    {
                        // A failed or mismatched set, or a failed ping, ends here: the message
                        // becomes a validation error and the device is marked for retry.
                        this.HostDeviceState.SetDeviceValidationError(setIPInfo.SetIPRequest.Target, deviceOrDeviceGroupInformationResponse.Error?.Message);
                        macAddress = IxtaRioToMAC(setIPInfo.SetIPRequest.Target);
                    }

                    SetIPResult(deviceOrDeviceGroupInformationResponse.IsSuccess, deviceInfo.DeviceNetworkMode, deviceInfo.MACAddress, setIPInfo.PreviousIP);
                }
            }
            catch (Exception)
            {
                // Any exception returns both states to Ready and leaves macAddress empty, so the
                // device is not retried.
                string ixtarioID = (setIPInfo?.SetIPRequest != null ? setIPInfo.SetIPRequest.Target : (setIPInfo?.SetIcronIPRequest != null ? setIPInfo.SetIcronIPRequest.IPRequest.Target : string.Empty));
                this._rabbitHandler.Trace(TraceType.Error, GetType().Name, "PerformSetIPIndividual", $"Issue setting IP for device {ixtarioID}");
                if (setIPInfo.SetIPRequest != null)
                {
                    this.HostDeviceState.UpdateDeviceState(setIPInfo.SetIPRequest.Target, AutoDiscoverHostState.Ready);
                }

                if (setIPInfo.SetIcronIPRequest != null)
                {
                    this.HostDeviceState.UpdateIcronState(setIPInfo.SetIcronIPRequest.IPRequest.Target, AutoDiscoverHostState.Ready);
                }
            }

            return macAddress;
        }

        /// <summary>
        /// Updates the error state of the device from the device object.
        /// </summary>
        /// <param name="deviceID">The device ID.</param>
        /// <param name="device">The device.</param>
        /// <param name="notFoundMessage">Text traced after the device ID when the device is missing.</param>
        private void UpdateDeviceErrorState(string deviceID, DeviceObject device, string notFoundMessage)
        {
            // A null device is only traced. ERROR gives a validation error with the device's
            // message. Any other state that is not CONNECTED gives a device error named after the
            // state. CONNECTED clears both errors.
            if (device == null)
            {
                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformSetIPIndividual", deviceID + notFoundMessage);
            }
            else if (device.DeviceState == DeviceState.ERROR)
            {
                this.HostDeviceState.SetDeviceValidationError(deviceID, device.Error?.Message);
            }
            else if (device.DeviceState != DeviceState.CONNECTED)
            {
                this.HostDeviceState.ClearDeviceError(deviceID);
                this.HostDeviceState.SetDeviceError(deviceID, device.DeviceState.ToString());
            }
            else
            {
                this.HostDeviceState.ClearDeviceError(deviceID);
                this.HostDeviceState.ClearDeviceValidationError(deviceID);
            }
        }

        /// <summary>
        /// Performs the ping of the device.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        private async Task<bool> PerformPing(string address)
        {
            IPAddress ipAddress;
            // An address that does not parse fails at once, without any ping being sent.
            if (!IPAddress.TryParse(address, out ipAddress))
            {
                return false;
            }

            bool success = false;
            int currentWait = 0;
            int timeout = 1000;
            int waitAmount = 4000;
            int maxWait = 30000;
            // Each failed try counts the 1000 ms timeout plus the 4000 ms pause, so tries fall at
            // counted times 0, 5000, through 30000: at most seven tries, with about 28 s of pauses
            // if all fail.
            while (currentWait <= maxWait)
            {
                Ping ping = new Ping();
                var reply = await ping.SendPingAsync(address, timeout);
                if (reply.Status == IPStatus.Success)
                {
                    success = true;
                    break;
                }

                await Task.Delay(waitAmount);
                currentWait += (timeout + waitAmount);
            }

            return success;
        }

        /// <summary>
        /// Performs the ping.
        /// </summary>
        /// <param name="setIPRequest">The set ip request.</param>
        /// <param name="icronMACAddress"></param>
        /// <param name="setIndividualIcronInfoResponse">The set individual icron information response.</param>
        /// <returns></returns>
        private async Task<SetIndividualIcronInfoResponse> PerformIcronPing(SetIPRequest setIPRequest, string icronMACAddress, SetIndividualIcronInfoResponse setIndividualIcronInfoResponse)
        {
            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformIcronPing", "Pinging USB for Device " + setIPRequest.Target + " IP: " + setIPRequest.Address);

            // validate there's an IP address present before wasting time with a ping on something that's obviously not going to work
            IPAddress ipAddress;
            // An address that does not parse sets INTERNAL_ERROR on the passed response and
            // returns it, skipping the Icron server checks below.
            if (!IPAddress.TryParse(setIPRequest.Address, out ipAddress))
            {
                setIndividualIcronInfoResponse.Status = Response.Statuses.ERROR;
                setIndividualIcronInfoResponse.Error = new ResponseError(ResponseError.Errors.INTERNAL_ERROR, setIPRequest.Address + " is not a valid IP");
                return setIndividualIcronInfoResponse;
            }

            bool success = false;
            int currentWait = 0;
            int timeout = 1000;
            int waitAmount = 4000;
            int maxWait = 30000;

            var random = new Random();
            int messageID = random.Next(0, int.MaxValue);
            // Same schedule as PerformPing: up to seven Icron-server pings, where success means an
            // ACKNOWLEDGE reply.
            while (currentWait <= maxWait)
            {
                var pingResponse = await _icronRequestor.Ping(new PingRequest(random.Next(), setIPRequest.Address));

                if (pingResponse.Command == Commands.ACKNOWLEDGE)
                {
                    success = true;
                    break;
                }

                await Task.Delay(waitAmount);
                currentWait += (timeout + waitAmount);
            }

            if (success)
            {
                random = new Random();
                messageID = random.Next(0, int.MaxValue);
                // After a successful ping, the Icron's reported IP, subnet, gateway and mode must
                // match the request (STATIC for manual, DHCP otherwise); otherwise the response
                // becomes an IO_ERROR.
                var configurationInformationResponse = await _icronRequestor.GetConfigurationInformation(new ConfigurationInformationRequest(messageID, setIPRequest.Address));

                if (configurationInformationResponse.IP != setIPRequest.Address ||
                    configurationInformationResponse.Subnet != setIPRequest.Mask ||
                    configurationInformationResponse.Gateway != setIPRequest.Gateway ||
                    (setIPRequest.Type == IPAddressType.manual ? configurationInformationResponse.Mode != NetworkAcquisitionMode.STATIC : configurationInformationResponse.Mode != NetworkAcquisitionMode.DHCP))
                {
                    string message = $"USB for Device {setIPRequest.Target} network settings do not match what was supposed to be set.  Device values:  NetworkMode: {setIPRequest.Type}, IP: {setIPRequest.Address}, Subnet: {setIPRequest.Mask}, Gateway: {setIPRequest.Gateway}.  Set values:  NetworkMode: {configurationInformationResponse.Mode}, IP: {configurationInformationResponse.IP}, Subnet: {configurationInformationResponse.Subnet}, Gateway: {configurationInformationResponse.Gateway}";
                    setIndividualIcronInfoResponse.Status = Response.Statuses.ERROR;
                    setIndividualIcronInfoResponse.Error = new ResponseError(ResponseError.Errors.IO_ERROR, message);
                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformIcronPing", message);
                }
            }
            else
            {
                string message = "Failed to ping address " + setIPRequest.Address + " for USB of Device " + setIPRequest.Target;
                setIndividualIcronInfoResponse.Status = Response.Statuses.ERROR;
                setIndividualIcronInfoResponse.Error = new ResponseError(ResponseError.Errors.IO_ERROR, message);
                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformIcronPing", message);
            }

            // set the Icron information outside the secondary Network's scope
            var getAllDevicesResponse = await _icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest() { GetFromXUSBNet = true});
            var icronInformationResponse = getAllDevicesResponse.Devices?.FirstOrDefault(d => d.MacAddress.ToLower() == MACToIxtaRio(icronMACAddress));
            // This last check only traces a difference; it does not change the response.
            if (icronInformationResponse != null)
            {
                if (icronInformationResponse.IP != setIPRequest.Address ||
                    (setIPRequest.Type == IPAddressType.manual ? icronInformationResponse.Mode != NetworkAcquisitionMode.STATIC : icronInformationResponse.Mode != NetworkAcquisitionMode.DHCP))
                {
                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformIcronPing", $"Icron for {setIPRequest.Target} expected to be IP '{setIPRequest.Address}' and NetworkMode '{setIPRequest.Type}', but was found to be IP '{icronInformationResponse.IP}' and NetworkMode '{icronInformationResponse.Mode}'");
                }
            }
            else
            {
                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "PerformIcronPing", MACToIxtaRio(icronMACAddress) + " was not found from the Icron Server");
            }

            return setIndividualIcronInfoResponse;
        }

        private void SetIPResult(bool isSuccess, NetworkMode networkMode, string macAddress, string previousIPAddress)
        {
            // MANUAL with a failure releases the new address and registers previousIPAddress
            // again; DHCP with success releases the entry; any other case changes nothing. For
            // example, a manual move from an old IP to a new IP that fails leaves the MAC reserved
            // at the old IP.
            switch (networkMode)
            {
                case NetworkMode.MANUAL:
                    if (!isSuccess)
                    {
                        this.HostConfiguration.IPRepository.ReleaseIP(macAddress);
                        this.HostConfiguration.IPRepository.RegisterIP(macAddress, previousIPAddress);
                    }

                    break;
                case NetworkMode.DHCP:
                    if (isSuccess)
                    {
                        this.HostConfiguration.IPRepository.ReleaseIP(macAddress);
                    }

                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Called by the Getters and some of the Setters to build a success message for all Success IxtaRio ListenerMessage.
        /// </summary>
        /// <param name="response">Extend the ListenerSuccess Message</param>
        /// <param name="macToReAssignList"></param>
        /// <returns></returns>
        private AutoDiscoverResponse GetBaseResponse(AutoDiscoverResponse response, List<string> macToReAssignList = null)
        {
            try
            {
                // Status is set to SUCCESS first and changes to ERROR only if building the data
                // below throws.
                response.Status = Response.Statuses.SUCCESS;

                var getAllDevicesResponse = this._configurationSender.GetAllDevicesNoLicense(this._encryptedAuthToken);
                if (getAllDevicesResponse.IsSuccess)
                {
                    // A failed configuration call leaves DeviceInfoList as it was on the response,
                    // and a null Devices list gives null.
                    response.ResponseResult.DeviceInfoList = getAllDevicesResponse.Devices?.Where(d => !d.MockDevice).Select(d => DeviceObjectToDeviceInfo(d)).ToList();
                }

                // The IP range and ignored MACs come from the repository, so every response built
                // here reports the current range.
                response.ResponseResult.IgnoredMACList = this.HostConfiguration.IPRepository.IgnoredMACList;
                response.ResponseResult.StartIP = this.HostConfiguration.IPRepository.IPInformation.StartIP;
                response.ResponseResult.EndIP = this.HostConfiguration.IPRepository.IPInformation.EndIP;
                response.ResponseResult.Subnet = this.HostConfiguration.IPRepository.IPInformation.Subnet;
                response.ResponseResult.Gateway = this.HostConfiguration.IPRepository.IPInformation.Gateway;
                // A null reassignment list is sent as an empty one.
                response.ResponseResult.MACToReAssignList = macToReAssignList == null ? new List<string>() : macToReAssignList;
            }
            catch (DuplicateDeviceException ex)
            {
                this._rabbitHandler?.Trace(TraceType.Error, GetType().Name, "GetBaseResponse", ex.Message);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.Message);
            }
            catch (Exception ex)
            {
                this._rabbitHandler?.TraceError(GetType().Name, "GetBaseResponse", ex);
                response.Status = Response.Statuses.ERROR;
                response.Error = new ResponseError(ResponseError.Errors.AutoDiscover, ex.GetBaseException().Message + Environment.NewLine + ex.GetBaseException().StackTrace);
            }

            return response;
        }

        /// <summary>
        /// converts a list of device objects to a dictionary that can be used to set IP
        /// does not include mock devices
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> DevicesToDictionary()
        {
            Dictionary<string, string> devices = new Dictionary<string, string>();
            var getAllDevicesFromIxtaRioResponse = this._configurationSender.GetAllDevicesNoLicense(this._encryptedAuthToken);
            if (getAllDevicesFromIxtaRioResponse.IsSuccess)
            {
                // Mock devices are removed before the shared overload builds the map. A failed
                // call yields an empty map.
                var deviceList = getAllDevicesFromIxtaRioResponse.Devices?.Where(d => !d.MockDevice).ToList();
                devices = DevicesToDictionary(deviceList);
            }

            return devices;
        }

        /// <summary>
        /// converts a list of device objects to a dictionary that can be used to set IP
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> DevicesToDictionary(List<DeviceObject> deviceList)
        {
            Dictionary<string, string> devices = new Dictionary<string, string>();
            foreach (var device in deviceList)
            {
                // On a duplicate key, the first device's IP is kept and the clash is traced. For
                // example, two devices with the same ID give one entry.
                if (!devices.ContainsKey(IxtaRioToMAC(device.DeviceID)))
                {
                    devices.Add(IxtaRioToMAC(device.DeviceID), device.NetworkInterface?.IP?.IPAddress);
                }
                else
                {
                    this._rabbitHandler.Trace(TraceType.Error, GetType().Name, "DevicesToDictionary", $"Duplicate device MAC Address {IxtaRioToMAC(device.DeviceID)}");
                }

                // Icron entries share the same map, so an Icron MAC equal to any other key also
                // counts as a duplicate.
                if (device.IsIcronChipPresent && !string.IsNullOrEmpty(device.Icron.MACAddress))
                {
                    if (!devices.ContainsKey(IxtaRioToMAC(device.Icron.MACAddress)))
                    {
                        devices.Add(IxtaRioToMAC(device.Icron.MACAddress), device.Icron?.IPAddress);
                    }
                    else
                    {
                        this._rabbitHandler.Trace(TraceType.Error, GetType().Name, "DevicesToDictionary", $"Duplicate Icron MAC Address {IxtaRioToMAC(device.Icron.MACAddress)}, devices: {string.Join(", ", (from d in deviceList where d.Icron.MACAddress == device.Icron.MACAddress select d.DeviceID).ToList())}");
                    }
                }
            }

            return devices;
        }

        private DeviceInfo DeviceObjectToDeviceInfo(DeviceObject device)
        {
            string deviceID = device?.DeviceID;
            bool haveIcron = device?.IsIcronChipPresent ?? false;
            // MACs are converted to dashed upper case, and a missing MAC becomes an empty string.
            string deviceMAC = IxtaRioToMAC(device?.NetworkInterface?.MacAddress);
            string icronMAC = IxtaRioToMAC(device?.Icron.MACAddress);
            string name = device?.Configuration?.DeviceName;
            string ipAddress = device?.NetworkSettings?.IPConfiguration?.IPAddress;
            NetworkMode ipAddressMode = device?.NetworkSettings?.IPConfiguration?.Mode ?? NetworkMode.DHCP;

            EntityTypeEnum entityType = device?.IsTransmitter == true && device?.IsReceiver == false ? EntityTypeEnum.Transmitter : (device?.IsReceiver == true && device?.IsTransmitter == false ? EntityTypeEnum.Receiver : EntityTypeEnum.Both);
            // ERROR gives the device's error text, CONNECTED gives an empty string, and any other
            // state gives the state's name.
            string errorMessage = device?.DeviceState == DeviceState.ERROR ? device?.Error?.Message : (device?.DeviceState == DeviceState.CONNECTED ? string.Empty : device?.DeviceState.ToString());
            return new DeviceInfo(deviceID, haveIcron, deviceMAC, icronMAC, name, ipAddress, ipAddressMode, entityType, errorMessage);
        }

        private StateInfo DeviceObjectToStateInfo(DeviceObject device)
        {
            // Starts from the stored state when one exists. Otherwise a new StateInfo is made from
            // the ID, name and entity type.
            var stateInfo = this.HostDeviceState.GetState(device?.DeviceID);
            if (stateInfo == null)
            {
                stateInfo = new StateInfo(device?.DeviceID, device?.Configuration?.DeviceName, entityType: device?.IsTransmitter == true && device?.IsReceiver == false ? EntityTypeEnum.Transmitter : (device?.IsReceiver == true && device?.IsTransmitter == false ? EntityTypeEnum.Receiver : EntityTypeEnum.Both));
            }

            stateInfo = new StateInfo(stateInfo);

            stateInfo.EntityType = device?.IsTransmitter == true && device?.IsReceiver == false ? EntityTypeEnum.Transmitter : (device?.IsReceiver == true && device?.IsTransmitter == false ? EntityTypeEnum.Receiver : EntityTypeEnum.Both);
            stateInfo.DeviceMACAddress = IxtaRioToMAC(device?.NetworkInterface?.MacAddress);
            stateInfo.Name = device?.Configuration?.DeviceName;
            stateInfo.DeviceNetworkMode = device?.NetworkSettings?.IPConfiguration?.Mode ?? NetworkMode.DHCP;
            stateInfo.DeviceIP = device?.NetworkSettings?.IPConfiguration?.IPAddress;
            stateInfo.DeviceSubnet = device?.NetworkSettings?.IPConfiguration?.Subnet;
            stateInfo.DeviceGateway = device?.NetworkSettings?.IPConfiguration?.Gateway;
            // IsDeviceError is true for any state other than CONNECTED. Because it is already
            // false for a connected device, the CONNECTED branch on the next line yields an empty
            // message.
            stateInfo.Error.IsDeviceError = device?.DeviceState != DeviceState.CONNECTED;
            stateInfo.Error.DeviceErrorMessage = device?.DeviceState == DeviceState.ERROR ? device?.Error?.Message : (device?.DeviceState == DeviceState.CONNECTED ? (stateInfo.Error?.IsDeviceError ?? false ? stateInfo.Error?.DeviceErrorMessage : string.Empty) : device?.DeviceState.ToString());

            stateInfo.HasIcron = device?.IsIcronChipPresent ?? false;
            stateInfo.Icron.MACAddress = IxtaRioToMAC(device?.Icron?.MACAddress);
            // Missing Icron or device data defaults the Icron mode to DHCP and leaves its
            // addresses null.
            stateInfo.Icron.Mode = device?.Icron?.Mode ?? NetworkMode.DHCP;
            stateInfo.Icron.IPAddress = device?.Icron?.IPAddress;
            stateInfo.Icron.Subnet = device?.Icron?.Subnet;
            stateInfo.Icron.Gateway = device?.Icron?.Gateway;

            return stateInfo;
        }

        /// <summary>
        /// Gets the Icron information of the devices from the Icron Server
        /// </summary>
        /// <param name="devices">The devices, device ID to Icron MAC address.</param>
        /// <returns>The device IDs whose Icron was not found</returns>
        private async Task<List<string>> GetIcronInformationFromIcronServer(Dictionary<string, string> devices)
        {
            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetIcronInformationFromIcronServer", $"Getting Icron information from Icron Server");
            // A list request built with GetFromXUSBNet is sent first, then a 5 s pause, then the
            // list is read again with a default request; only the second reply is used.
            var getAllDevicesInformationResponse = await this._icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest() { GetFromXUSBNet = true });
            await Task.Delay(5000);
            getAllDevicesInformationResponse = await this._icronRequestor.GetAllDevicesInformation(new GetAllDevicesInformationRequest());
            // Icrons are matched by dashed MAC against the dictionary values and re-keyed by
            // device ID. When two devices list the same Icron MAC, First picks one of them.
            var foundIcronDevices = getAllDevicesInformationResponse.Devices?.Where(i => devices.Values.Contains(IxtaRioToMAC(i.MacAddress))).ToDictionary(kvp => devices.First(d => d.Value == IxtaRioToMAC(kvp.MacAddress)).Key, kvp => kvp);

            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetIcronInformationFromIcronServer", $"Found {foundIcronDevices.Count} of {devices.Count}");

            // ForAll takes the async lambda as a plain action, so this line returns once each
            // lambda reaches its first await. The trace and return below do not wait for the state
            // and configuration updates.
            foundIcronDevices.AsParallel().ForAll(async foundIcronDevice =>
            {
                var random = new Random();
                var configurationInformationResponse = await _icronRequestor.GetConfigurationInformation(new ConfigurationInformationRequest(random.Next(0, int.MaxValue), foundIcronDevice.Value.IP));

                IcronInfo icronInfo = new IcronInfo();
                icronInfo.DeviceID = foundIcronDevice.Key;
                // Any mode other than DHCP is recorded as MANUAL.
                icronInfo.NetworkMode = foundIcronDevice.Value.Mode == NetworkAcquisitionMode.DHCP ? NetworkMode.DHCP : NetworkMode.MANUAL;
                icronInfo.IP = foundIcronDevice.Value.IP;
                icronInfo.Subnet = configurationInformationResponse?.Subnet;
                icronInfo.Gateway = configurationInformationResponse?.Gateway;

                this.HostDeviceState.UpdateIcronIPInformation(icronInfo.DeviceID, true, icronInfo.NetworkMode, icronInfo.IP, icronInfo.Subnet, icronInfo.Gateway);
                ClearIcronStateError(icronInfo.DeviceID);

                await UpdateConfigurationIcron(icronInfo);
            });

            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetIcronInformationFromIcronServer", $"Done with getting Icron information from Icron Server");
            // Returns the device IDs whose Icron MAC was not found. For example, devices {A: mac1,
            // B: mac2} with only mac1 on the server give [B].
            return devices.Where(d => !foundIcronDevices.Values.Select(i => IxtaRioToMAC(i.MacAddress)).Contains(d.Value)).Select(d => d.Key).ToList();
        }

        private void GetIcronInformationFromIxtaRioServer(List<string> deviceIDList)
        {
            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetIcronInformationFromIxtaRioServer", $"Getting Icron information from IxtaRio Server");
            // The same ForAll pattern: the group's lookups run in parallel, and this method
            // returns before their replies are handled.
            deviceIDList.AsParallel().ForAll(async deviceID =>
            {
                IcronInfo icronInfo = new IcronInfo();
                icronInfo.DeviceID = deviceID;

                var getIndividualIcronInfoResponse = await this._ixtaRio.GetIndividualIcronInfo(new GetIndividualIcronInfoRequest(deviceID));
                if (getIndividualIcronInfoResponse.IsSuccess)
                {
                    try
                    {
                        // A failed configuration update or state update lands in the catch below,
                        // which sets an Icron validation error and returns both states to Ready.
                        icronInfo = getIndividualIcronInfoResponse.IcronInfo;
                        await UpdateConfigurationIcron(icronInfo);

                        this.HostDeviceState.UpdateIcronIPInformation(icronInfo.DeviceID, true, icronInfo.NetworkMode, icronInfo.IP, icronInfo.Subnet, icronInfo.Gateway);
                        ClearIcronStateError(icronInfo.DeviceID);

                        this.HostDeviceState.UpdateDeviceState(deviceID, AutoDiscoverHostState.Ready);
                        this.HostDeviceState.UpdateIcronState(deviceID, AutoDiscoverHostState.Ready);
                    }
                    catch (Exception ex)
                    {
                        this.HostDeviceState.SetIcronValidationError(deviceID, ex.Message);
                        this.HostDeviceState.UpdateDeviceState(deviceID, AutoDiscoverHostState.Ready);
                        this.HostDeviceState.UpdateIcronState(deviceID, AutoDiscoverHostState.Ready);

                        this._rabbitHandler.TraceError(GetType().Name, "GetIcronInformationFromIxtaRioServer", ex);
                    }
                }
                else
                {
                    // ClearIcronStateError looks for this message prefix, so a later successful
                    // lookup removes the error.
                    string message = $"Failed to get USB information for {deviceID}: Error: {getIndividualIcronInfoResponse.Error?.Error}, Message: '{getIndividualIcronInfoResponse.Error?.Message}'";
                    this.HostDeviceState.SetIcronValidationError(deviceID, message);
                    this.HostDeviceState.UpdateDeviceState(deviceID, AutoDiscoverHostState.Ready);
                    this.HostDeviceState.UpdateIcronState(deviceID, AutoDiscoverHostState.Ready);
                    this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetIcronInformationFromIxtaRioServer", message);
                }
            });

            this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "GetIcronInformationFromIxtaRioServer", $"Done with getting Icron information from IxtaRio Server");
        }

        private void ClearIcronStateError(string deviceID)
        {
            // update the icron state to the machine state before comparing, this will determine if things are OK
            // and just remove the mismatch, otherwise it will remain in the mismatch state
            this.HostDeviceState.ValidateNetworkMismatch(deviceID);

            // remove a previous failure to get the USB information
            StateInfo stateInfo = this.HostDeviceState.GetState(deviceID);
            // Only the error left by a failed IxtaRio Icron lookup is cleared. Other Icron
            // validation errors remain.
            if (stateInfo.Error.IsIcronValidationError && stateInfo.Error.IcronValidationErrorMessage.StartsWith("Failed to get USB information for "))
            {
                this.HostDeviceState.ClearIcronValidationError(deviceID);
            }
        }

        private async Task UpdateConfigurationIcron(IcronInfo icronInfo)
        {
            // ALLOWALL is used when the lookup fails or returns no device, so the update always
            // carries a filter value.
            USBFiltering usbFiltering = USBFiltering.ALLOWALL;
            var getDeviceResponse = await this._configurationSender.GetDevicesByIDAsync(this._encryptedAuthToken, icronInfo.DeviceID);
            if (getDeviceResponse.IsSuccess)
            {
                usbFiltering = getDeviceResponse.Devices?.FirstOrDefault()?.Icron.FilterStrategy ?? USBFiltering.ALLOWALL;
            }
            else
            {
                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, nameof(UpdateConfigurationIcron), $"Unable to get USBFiltering for {icronInfo.DeviceID} from Configuration Server: '{getDeviceResponse.ErrorMessage}'.  USBFiltering of {usbFiltering} will be used.");
            }

            // The Icron object carries the new network settings, the filter read above and
            // UpdateFunction.IP. A failed update is only traced.
            var icron = new IcronObject(icronInfo.NetworkMode, icronInfo.IP, icronInfo.Subnet, icronInfo.Gateway, usbFiltering, IcronObject.UpdateFunction.IP);
            var updateIcronResponse = await this._configurationSender.UpdateIcron(this._encryptedAuthToken, icronInfo.DeviceID, icron);
            if (!updateIcronResponse.IsSuccess)
            {
                this._rabbitHandler.Trace(TraceType.Debug, GetType().Name, "UpdateConfigurationIcron", "Updating Icron for " + icronInfo.DeviceID + " failed: '" + updateIcronResponse.ErrorMessage + "'");
            }
        }

        /// <summary>
        /// Converts a dashed MAC into the form the IxtaRio side uses as a device ID: dashes
        /// removed and lower case, so "0A-1B-2C-3D-4E-5F" becomes "0a1b2c3d4e5f". Unlike
        /// IxtaRioToMAC, it has no null guard, so a null input throws here.
        /// </summary>
        public static string MACToIxtaRio(string macAddress)
        {
            return macAddress.Replace("-", string.Empty).ToLower();
        }

        /// <summary>
        /// Converts an IxtaRio ID back to the dashed upper-case MAC used as the key in the IP
        /// repository and in the device dictionaries. Null or empty input returns an empty string.
        /// </summary>
        public static string IxtaRioToMAC(string ixtaRioTarget)
        {
            if (string.IsNullOrEmpty(ixtaRioTarget))
            {
                return string.Empty;
            }

            // Any length other than 12, such as an already dashed 17-character MAC, is only
            // upper-cased. A 12-character ID is split into six pairs, so "0a1b2c3d4e5f" becomes
            // "0A-1B-2C-3D-4E-5F".
            if (ixtaRioTarget.Length != 12 || (ixtaRioTarget.Length == 17 && ixtaRioTarget.Where(t => t == '-').Count() == 5))
            {
                return ixtaRioTarget.ToUpper();
            }
            else
            {
                return string.Join("-", Enumerable.Range(0, 6).Select(i => ixtaRioTarget.Substring(i * 2, 2))).ToUpper();
            }
        }

        private List<List<T>> ChunkList<T>(List<T> list)
        {
            List<List<T>> tempList = new List<List<T>>();
            // Splits the list into consecutive groups of IXTARIO_MESSAGE_LIMIT. For example, 12
            // items give two groups of 6, 7 items give 6 and 1, and an empty list gives no groups.
            for (int i = 0; i < list.Count; i += IXTARIO_MESSAGE_LIMIT)
            {
                tempList.Add(list.GetRange(i, Math.Min(IXTARIO_MESSAGE_LIMIT, list.Count - i)).Select((ma) => ma).ToList());
            }

            return tempList;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes a second call do nothing. Only the disposing path releases
            // anything, and no finalizer is declared.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The static event handlers are removed first, so they stop calling into this
                    // host before its RabbitHandler is set to null below.
                    WindowsManagement.Log -= Util_Log;
                    IPRepository.LogEvent -= IPRepository_LogEvent;

                    DisposeHostDeviceState();

                    if (this._ixtaRioListener != null)
                    {
                        this._ixtaRioListener.Dispose();
                        this._ixtaRioListener = null;
                    }

                    if (this._ixtaRio != null)
                    {
                        this._ixtaRio.Dispose();
                        this._ixtaRio = null;
                    }

                    if (this._icronRequestor != null)
                    {
                        this._icronRequestor.Dispose();
                        this._icronRequestor = null;
                    }

                    if (this._configurationListener != null)
                    {
                        // Handlers are detached before the listener is disposed, so no
                        // configuration event reaches this host during teardown.
                        this._configurationListener.OnDeviceAddedEvent -= _configurationListener_OnDeviceAddedEvent;
                        this._configurationListener.OnDeviceUpdatedEvent -= _configurationListener_OnDeviceUpdatedEvent;
                        this._configurationListener.OnDeviceDeletedEvent -= _configurationListener_OnDeviceDeletedEvent;
                        this._configurationListener.Dispose();
                        this._configurationListener = null;
                    }

                    if (this._configurationSender != null)
                    {
                        this._configurationSender.Dispose();
                        this._configurationSender = null;
                    }

                    if (this._rabbitHandler != null)
                    {
                        this._rabbitHandler.Dispose();
                        this._rabbitHandler = null;
                    }
                }

                disposedValue = true;
            }
        }

        private void DisposeHostDeviceState()
        {
            // Used by both LoadDeviceState and Dispose. Unsubscribing first means the disposed
            // instance no longer reaches HostDeviceState_StateChangeEvent.
            if (this.HostDeviceState != null)
            {
                this.HostDeviceState.StateChangeEvent -= HostDeviceState_StateChangeEvent;
                this.HostDeviceState.Dispose();
                this.HostDeviceState = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Class for holding the set IP information of a device
        /// </summary>
        private class SetIPInfo
        {
            /// <summary>
            /// The device request, targeting the device's IxtaRio ID. It stays null when
            /// GetSetIPInfo caught an exception.
            /// </summary>
            public SetIPRequest SetIPRequest;
            /// <summary>
            /// Null when the Icron is not to be changed.
            /// </summary>
            public SetIcronIPRequest SetIcronIPRequest;
            /// <summary>
            /// The address SetIPResult restores when a manual set fails; it is empty by default.
            /// </summary>
            public string PreviousIP;

            public SetIPInfo()
            {
                this.SetIPRequest = null;
                this.SetIcronIPRequest = null;
                this.PreviousIP = string.Empty;
            }
        }

        /// <summary>
        /// Caught on its own in SetIPInformation and GetBaseResponse, so only its message, without
        /// a stack trace, is returned to the browser.
        /// </summary>
        public class DuplicateDeviceException : Exception
        {
            public DuplicateDeviceException(string message) : base(message)
            {
            }

            public DuplicateDeviceException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
    }
}
