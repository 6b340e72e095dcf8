/*
 * Bridges messages arriving through a RabbitHandler to .NET events that the hosting process
 * subscribes to. The constructor builds the handler and, based on the server flag, registers one
 * callback per message type name. The server side gets controller, licensing, log, upload and
 * redundancy requests; the other side gets a smaller set of notices and of requests addressed by
 * id. Each callback reads the typed message from the TransportMessage and raises the matching
 * event, usually on a thread-pool task. Some callbacks answer the sender at once, while the rest
 * pass ReplyTo and CorrelationID in the event args so a subscriber can answer later through
 * SendResponse.
 */
using System;
using System.Threading.Tasks;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using Echo.Messages;
using Echo.Messages.Interprocess.Requests;
using Echo.Messages.Interprocess.Responses;
using Echo.Messages.Interprocess.Fanout;
using Echo.Messages.Interprocess.EventArgs.Requests;
using Echo.Messages.Interprocess.EventArgs.Fanout;
using Echo.Messages.Redundancy.Fanout;
using Echo.Messages.Redundancy.Requests;
using Echo.Messages.Redundancy.EventArgs.Requests;
using Echo.Messages.Redundancy.EventArgs.Fanout;
using SetRedundancyInfoRequest = Echo.Messages.Redundancy.Requests.SetRedundancyInfoRequest;
using SetRedundancyInfoRequestArgs = Echo.Messages.Redundancy.EventArgs.Requests.SetRedundancyInfoRequestArgs;

namespace Echo.Interprocess.Listener
{
    /// <summary>
    /// Holds one RabbitHandler for its lifetime. The role chosen in the constructor fixes which
    /// message types are subscribed, and most callbacks check that role again.
    /// </summary>
    public class Listener : IDisposable
    {
        /// <summary>
        /// Every event below is raised only from a message callback. Handlers wrapped in Task.Run
        /// run on a thread-pool thread, so subscribers must not assume they run on the thread that
        /// created the Listener, or one at a time.
        /// </summary>
        public event EventHandler<AppStartedRequestArgs> AppStartedEvent;
        public event EventHandler<ConfigsDeletedArgs> ConfigsDeletedEvent;
        public event EventHandler<ControllerRestartingArgs> ControllerRestartingEvent;
        public event EventHandler<ControllerShuttingDownArgs> ControllerShuttingDownEvent;
        public event EventHandler<DeleteConfigsRequestArgs> DeleteConfigsEvent;
        public event EventHandler<DeleteRedundantConfigsRequestArgs> DeleteRedundantConfigsEvent;
        public event EventHandler<GetRedundantLicensingRequestArgs> GetRedundantLicensingEvent;
        public event EventHandler<GetConfigFilesRequestArgs> GetConfigFilesEvent;
        public event EventHandler<GetControllerConfigurationRequestArgs> GetControllerConfigurationEvent;
        public event EventHandler<GetControllerStatusRequestArgs> GetControllerStatusEvent;
        public event EventHandler<GetDebugLicenseRequestArgs> GetDebugLicenseEvent;
        public event EventHandler<GetLogsRequestArgs> GetLogsEvent;
        public event EventHandler<GetLogsDeleteRequestArgs> GetLogsDeleteEvent;
        public event EventHandler<GetLogsPartRequestArgs> GetLogsPartEvent;
        public event EventHandler<GetRedundantLicenseKeyRequestArgs> GetRedundantLicenseKeyEvent;
        public event EventHandler<GetRedundantLicenseKeyFromBackupRequestArgs> GetRedundantLicenseKeyFromBackupEvent;
        public event EventHandler<GetTransmissionCapRequestArgs> GetTransmissionCapEvent;
        public event EventHandler<HeartbeatRequestArgs> HeartbeatEvent;
        /// <summary>
        /// Non-generic because the callback raises it with a fresh empty EventArgs and forwards
        /// nothing from the StartAppStartRequest.
        /// </summary>
        public event EventHandler StartAppStartEvent;
        public event EventHandler<ResetControllerRequestArgs> ResetControllerEvent;
        public event EventHandler<RevertToBackupRequestArgs> RevertToBackupEvent;
        public event EventHandler<RebootEnvironmentRequestArgs> RebootEnvironmentEvent;
        public event EventHandler<ConfigureControllerRequestArgs> ConfigureControllerEvent;
        public event EventHandler<ShutdownControllerRequestArgs> ShutdownControllerEvent;
        public event EventHandler<ShutdownEnvironmentRequestArgs> ShutdownEnvironmentEvent;
        public event EventHandler<ShutdownRequestArgs> ShutdownEvent;
        public event EventHandler<LoadConfigurationFilesRequestArgs> LoadConfigurationFilesEvent;
        /// <summary>
        /// Raised directly in its callback rather than through Task.Run. Its handlers therefore run
        /// on whatever thread delivers the message and hold that callback until they return.
        /// </summary>
        public event EventHandler<LogsReadyArgs> LogsReadyEvent;
        public event EventHandler<UploadConfigFilesRequestArgs> UploadConfigFilesEvent;
        public event EventHandler<UploadControllerSoftwareRequestArgs> UploadControllerSoftwareEvent;
        public event EventHandler<UploadRedundantLicenseRequestArgs> UploadRedundantLicenseEvent;
        public event EventHandler<UploadRedundantLicenseToBackupRequestArgs> UploadRedundantLicenseToBackupEvent;
        public event EventHandler<UploadRXTXFirmwareRequestArgs> UploadRXTXFirmwareEvent;
        public event EventHandler<UploadFileChunkRequestArgs> UploadFileChunkEvent;
        public event EventHandler<PingRequestArgs> PingEvent;
        public event EventHandler<ResetRedundantControllerRequestArgs> ResetRedundantControllerEvent;
        public event EventHandler<SetRedundancyInfoRequestArgs> SetRedundancyInfoEvent;
        public event EventHandler<SyncDataPushRequestArgs> SyncDataPushEvent;
        /// <summary>
        /// These two events are also raised synchronously, like LogsReadyEvent. A slow handler
        /// delays the delivering callback.
        /// </summary>
        public event EventHandler<EnvironmentRebootEventArgs> EnvironmentRebootEvent;
        public event EventHandler<EnvironmentShutdownEventArgs> EnvironmentShutdownEvent;
        public event EventHandler<RabbitTestRequestArgs> RabbitTestEvent;
        public event EventHandler<StartAppsRequestArgs> StartAppsEvent;
        public event EventHandler<StopAppsRequestArgs> StopAppsEvent;
        public event EventHandler<StopAppStartRequestArgs> StopAppStartEvent;
        public event EventHandler<WriteConfigRequestArgs> WriteConfigEvent;
        public event EventHandler<WriteIndividualConfigRequestArgs> WriteIndividualConfigEvent;

        /// <summary>
        /// The id is compared with the ID or AppID inside ShutdownRequest,
        /// WriteIndividualConfigRequest and LoadConfigurationFilesRequest messages to decide
        /// whether this instance is the addressee. The server flag defaults to false and selects
        /// which message set is subscribed.
        /// </summary>
        public Listener(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer, string id, bool server = false)
        {
            // The RabbitHandler is named after the runtime type, so a derived class passes its own
            // name, not "Listener".
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            _id = id;
            _server = server;
            // Must run after _server and _id are assigned, because it branches on _server and the
            // callbacks it registers read both fields.
            SubscribeToRequests();
        }

        /// <summary>
        /// Registers each callback under the full name of its message type. For example,
        /// typeof(Messages.Interprocess.Requests.GetLogsRequest).ToString() gives
        /// "Echo.Messages.Interprocess.Requests.GetLogsRequest". Renaming or moving a message class
        /// therefore changes the key it is subscribed under. The branches are exclusive, so one
        /// Listener hears either the server set or the other set, never both.
        /// </summary>
        private void SubscribeToRequests()
        {
            if (_server)
            {
                // Server set: requests from other processes plus the ControllerRestarting and
                // ControllerShuttingDown notices, which are also subscribed here although they are
                // not requests.
                _rabbitHandler.Subscribe(typeof(AppStartedRequest).ToString(), OnAppStartedRequest);
                _rabbitHandler.Subscribe(typeof(DeleteConfigsRequest).ToString(), OnDeleteConfigsRequest);
                _rabbitHandler.Subscribe(typeof(GetConfigFilesRequest).ToString(), OnGetConfigFilesRequest);
                _rabbitHandler.Subscribe(typeof(GetControllerConfigurationRequest).ToString(), OnGetControllerConfigurationRequest);
                _rabbitHandler.Subscribe(typeof(GetControllerStatusRequest).ToString(), OnGetControllerStatusRequest);
                _rabbitHandler.Subscribe(typeof(GetDebugLicenseRequest).ToString(), OnGetDebugLicense);
                // The qualified names here and below pick a type from a specific namespace. The
                // subscription key is still that type's full name.
                _rabbitHandler.Subscribe(typeof(Messages.Interprocess.Requests.GetLogsRequest).ToString(), OnGetLogs);
                _rabbitHandler.Subscribe(typeof(GetLogsDeleteRequest).ToString(), OnGetLogsDelete);
                _rabbitHandler.Subscribe(typeof(GetLogsPartRequest).ToString(), OnGetLogsPart);
                _rabbitHandler.Subscribe(typeof(GetRedundantLicenseKeyRequest).ToString(), OnGetRedundantLicenseKeyRequest);
                _rabbitHandler.Subscribe(typeof(Messages.Redundancy.Requests.GetRedundantLicenseKeyFromBackupRequest).ToString(), OnGetRedundantLicenseKeyFromBackupRequest);
                _rabbitHandler.Subscribe(typeof(GetTransmissionCapRequest).ToString(), OnGetTransmissionRequest);
                _rabbitHandler.Subscribe(typeof(HeartbeatRequest).ToString(), OnHeartbeatRequest);
                _rabbitHandler.Subscribe(typeof(StartAppStartRequest).ToString(), OnStartAppStartRequest);
                _rabbitHandler.Subscribe(typeof(ResetControllerRequest).ToString(), OnResetControllerRequest);
                _rabbitHandler.Subscribe(typeof(RevertToBackupRequest).ToString(), OnRevertToBackupRequest);
                _rabbitHandler.Subscribe(typeof(RebootEnvironmentRequest).ToString(), OnRebootEnvironmentRequest);
                _rabbitHandler.Subscribe(typeof(ConfigureControllerRequest).ToString(), OnConfigureControllerRequest);
                _rabbitHandler.Subscribe(typeof(ShutdownControllerRequest).ToString(), OnShutdownControllerRequest);
                _rabbitHandler.Subscribe(typeof(ShutdownEnvironmentRequest).ToString(), OnShutdownEnvironmentRequest);
                _rabbitHandler.Subscribe(typeof(UploadConfigFilesRequest).ToString(), OnUploadConfigFilesRequest);
                _rabbitHandler.Subscribe(typeof(UploadControllerSoftwareRequest).ToString(), OnUploadControllerSoftwareRequest);
                _rabbitHandler.Subscribe(typeof(UploadRXTXFirmwareRequest).ToString(), OnUploadRXTXFirmwareRequest);
                _rabbitHandler.Subscribe(typeof(UploadFileChunkRequest).ToString(), OnUploadFileChunkRequest);
                _rabbitHandler.Subscribe(typeof(UploadRedundantLicenseRequest).ToString(), OnUploadRedudnantLicenseRequest);
                _rabbitHandler.Subscribe(typeof(Messages.Redundancy.Requests.UploadRedundantLicenseToBackupRequest).ToString(), OnUploadRedudnantLicenseToBackupRequest);
                _rabbitHandler.Subscribe(typeof(RabbitTestRequest).ToString(), OnRabbitTestRequest);
                _rabbitHandler.Subscribe(typeof(StartAppsRequest).ToString(), OnStartAppsRequest);
                _rabbitHandler.Subscribe(typeof(StopAppsRequest).ToString(), OnStopAppsRequest);
                _rabbitHandler.Subscribe(typeof(StopAppStartRequest).ToString(), OnStopAppStartRequest);
                _rabbitHandler.Subscribe(typeof(WriteConfigRequest).ToString(), OnWriteConfigRequest);
                // Notices and requests share one subscription mechanism; the callback decides
                // whether anything is sent back.
                _rabbitHandler.Subscribe(typeof(ControllerRestarting).ToString(), OnControllerRestarting);
                _rabbitHandler.Subscribe(typeof(ControllerShuttingDown).ToString(), OnControllerShuttingDown);
                _rabbitHandler.Subscribe(typeof(DeleteRedundantConfigsRequest).ToString(), OnDeleteRedundantConfigs);
                _rabbitHandler.Subscribe(typeof(GetRedundantLicensingRequest).ToString(), OnGetRedundantLicensing);
                _rabbitHandler.Subscribe(typeof(PingRequest).ToString(), OnPingRequest);
                _rabbitHandler.Subscribe(typeof(ResetRedundantControllerRequest).ToString(), OnResetRedundantControllerRequest);
                _rabbitHandler.Subscribe(typeof(SetRedundancyInfoRequest).ToString(), OnSetRedundancyInfo);
                _rabbitHandler.Subscribe(typeof(SyncDataPushRequest).ToString(), OnSyncDataPushRequest);
            }
            else
            {
                // Non-server set: notices plus requests that each carry a target id, which their
                // callbacks check against _id.
                _rabbitHandler.Subscribe(typeof(ConfigsDeleted).ToString(), OnConfigsDeleted);
                _rabbitHandler.Subscribe(typeof(EnvironmentReboot).ToString(), OnEnvironmentReboot);
                _rabbitHandler.Subscribe(typeof(EnvironmentShutdown).ToString(), OnEnvironmentShutdown);
                _rabbitHandler.Subscribe(typeof(LoadConfigurationFilesRequest).ToString(), OnLoadConfigurationFilesRequest);
                _rabbitHandler.Subscribe(typeof(LogsReady).ToString(), OnLogsReady);
                _rabbitHandler.Subscribe(typeof(ShutdownRequest).ToString(), OnShutdownRequest);
                _rabbitHandler.Subscribe(typeof(WriteIndividualConfigRequest).ToString(), OnWriteIndividualConfigRequest);
            }
        }

        /// <summary>
        /// Acknowledges at once with an empty AppStartedResponse, then tells subscribers which app
        /// started by its ID.
        /// </summary>
        private void OnAppStartedRequest(TransportMessage tm)
        {
            if (_server)
            {
                // The typed request is read on the callback thread and captured by the task below,
                // which uses only its ID.
                AppStartedRequest request = _rabbitHandler.OnRequestResponse<AppStartedRequest>(tm);
                // The reply goes out before any subscriber runs, so the sender gets its answer
                // even if a handler later throws.
                _rabbitHandler.SendResponse<AppStartedResponse>(new AppStartedResponse(), tm);
                // Task.Run returns immediately. An exception thrown by a handler stays inside the
                // task and does not reach this callback or the RabbitHandler.
                Task.Run(() =>
                {
                    AppStartedEvent?.Invoke(this, new AppStartedRequestArgs(request.ID));
                });
            }
        }

        /// <summary>
        /// No reply is sent here. The ReplyTo and CorrelationID in the args are what a subscriber
        /// hands back to SendResponse to answer. The same deferred pattern applies to every
        /// callback that puts tm.ReplyTo and tm.CorrelationID into its args without calling
        /// SendResponse itself.
        /// </summary>
        private void OnDeleteConfigsRequest(TransportMessage tm)
        {
            if (_server)
            {
                // The returned request is discarded; only the transport routing fields are
                // forwarded.
                _rabbitHandler.OnRequestResponse<DeleteConfigsRequest>(tm);
                Task.Run(() =>
                {
                    DeleteConfigsEvent?.Invoke(this, new DeleteConfigsRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnControllerRestarting(TransportMessage tm)
        {
            if (_server)
            {
                // The notice is read once on the callback thread. Only its IP reaches the
                // subscriber, and nothing is sent back.
                ControllerRestarting response = _rabbitHandler.OnRequestResponse<ControllerRestarting>(tm);
                Task.Run(() =>
                {
                    ControllerRestartingEvent?.Invoke(this, new ControllerRestartingArgs(response.IP));
                });
            }
        }

        private void OnControllerShuttingDown(TransportMessage tm)
        {
            if (_server)
            {
                // Forwards both the IP and the Environment of the notice, with no reply.
                ControllerShuttingDown response = _rabbitHandler.OnRequestResponse<ControllerShuttingDown>(tm);
                Task.Run(() =>
                {
                    ControllerShuttingDownEvent?.Invoke(this, new ControllerShuttingDownArgs(response.IP, response.Environment));
                });
            }
        }

        private void OnDeleteRedundantConfigs(TransportMessage tm)
        {
            if (_server)
            {
                // Same shape as OnDeleteConfigsRequest for the redundant configuration set.
                _rabbitHandler.OnRequestResponse<DeleteRedundantConfigsRequest>(tm);
                Task.Run(() =>
                {
                    DeleteRedundantConfigsEvent?.Invoke(this, new DeleteRedundantConfigsRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnGetRedundantLicensing(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<GetRedundantLicensingRequest>(tm);
                Task.Run(() =>
                {
                    GetRedundantLicensingEvent?.Invoke(this, new GetRedundantLicensingRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnGetConfigFilesRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<GetConfigFilesRequest>(tm);
                Task.Run(() =>
                {
                    GetConfigFilesEvent?.Invoke(this, new GetConfigFilesRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnGetControllerConfigurationRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<GetControllerConfigurationRequest>(tm);
                Task.Run(() =>
                {
                    GetControllerConfigurationEvent?.Invoke(this, new GetControllerConfigurationRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnGetControllerStatusRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<GetControllerStatusRequest>(tm);
                Task.Run(() =>
                {
                    GetControllerStatusEvent?.Invoke(this, new GetControllerStatusRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// The message body is read and discarded; subscribers get only the routing fields needed
        /// to reply later.
        /// </summary>
        private void OnGetLogs(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<Messages.Interprocess.Requests.GetLogsRequest>(tm);
                Task.Run(() =>
                {
                    GetLogsEvent?.Invoke(this, new GetLogsRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Forwards the GetLogsRequestID so the subscriber can tell which earlier log request the
        /// delete refers to.
        /// </summary>
        private void OnGetLogsDelete(TransportMessage tm)
        {
            if (_server)
            {
                GetLogsDeleteRequest request = _rabbitHandler.OnRequestResponse<GetLogsDeleteRequest>(tm);
                Task.Run(() =>
                {
                    GetLogsDeleteEvent?.Invoke(this, new GetLogsDeleteRequestArgs(request.GetLogsRequestID, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Forwards the earlier request's id and the Part value, so log data can be requested piece
        /// by piece under one GetLogsRequestID.
        /// </summary>
        private void OnGetLogsPart(TransportMessage tm)
        {
            if (_server)
            {
                GetLogsPartRequest request = _rabbitHandler.OnRequestResponse<GetLogsPartRequest>(tm);
                Task.Run(() =>
                {
                    GetLogsPartEvent?.Invoke(this, new GetLogsPartRequestArgs(request.GetLogsRequestID, request.Part, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnGetRedundantLicenseKeyRequest(TransportMessage tm)
        {
            if (_server)
            {
                // Writes a debug trace before reading the message. This callback and its backup
                // counterpart are the only ones here that trace.
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnGetRedundantLicenseKeyRequest", "Request for redundant license key");
                _rabbitHandler.OnRequestResponse<GetRedundantLicenseKeyRequest>(tm);
                Task.Run(() =>
                {
                    GetRedundantLicenseKeyEvent?.Invoke(this, new GetRedundantLicenseKeyRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnGetRedundantLicenseKeyFromBackupRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnGetRedundantLicenseKeyFromBackupRequest", "Request for redundant license key from backup");
                // Uses the Redundancy namespace version of the request type, matching the type it
                // was subscribed under.
                _rabbitHandler.OnRequestResponse< Messages.Redundancy.Requests.GetRedundantLicenseKeyFromBackupRequest > (tm);
                Task.Run(() =>
                {
                    GetRedundantLicenseKeyFromBackupEvent?.Invoke(this, new GetRedundantLicenseKeyFromBackupRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnGetTransmissionRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<GetTransmissionCapRequest>(tm);
                Task.Run(() =>
                {
                    GetTransmissionCapEvent?.Invoke(this, new GetTransmissionCapRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Unlike its neighbours, it does not call OnRequestResponse; the event gets only the
        /// routing fields taken straight from tm.
        /// </summary>
        private void OnGetDebugLicense(TransportMessage tm)
        {
            if (_server)
            {
                Task.Run(() =>
                {
                    GetDebugLicenseEvent?.Invoke(this, new GetDebugLicenseRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Same order as OnAppStartedRequest: an empty HeartbeatResponse first, then the event with
        /// the sender's ID.
        /// </summary>
        private void OnHeartbeatRequest(TransportMessage tm)
        {
            if (_server)
            {
                HeartbeatRequest request = _rabbitHandler.OnRequestResponse<HeartbeatRequest>(tm);
                _rabbitHandler.SendResponse<HeartbeatResponse>(new HeartbeatResponse(), tm);
                Task.Run(() =>
                {
                    HeartbeatEvent?.Invoke(this, new HeartbeatRequestArgs(request.ID));
                });
            }
        }

        /// <summary>
        /// Replies with an empty StartAppStartResponse before raising the non-generic
        /// StartAppStartEvent.
        /// </summary>
        private void OnStartAppStartRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<StartAppStartRequest>(tm);
                _rabbitHandler.SendResponse<StartAppStartResponse>(new StartAppStartResponse(), tm);
                Task.Run(() =>
                {
                    StartAppStartEvent?.Invoke(this, new EventArgs());
                });
            }
        }

        /// <summary>
        /// Forwards the ResetRedundantController and KeepInitialSettings flags with the routing
        /// fields; the subscriber decides the answer.
        /// </summary>
        private void OnResetControllerRequest(TransportMessage tm)
        {
            if (_server)
            {
                ResetControllerRequest request = _rabbitHandler.OnRequestResponse<ResetControllerRequest>(tm);
                Task.Run(() =>
                {
                    ResetControllerEvent?.Invoke(this, new ResetControllerRequestArgs(request.ResetRedundantController, request.KeepInitialSettings, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnRevertToBackupRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<RevertToBackupRequest>(tm);
                Task.Run(() =>
                {
                    RevertToBackupEvent?.Invoke(this, new RevertToBackupRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Replies immediately, yet still forwards ReplyTo and CorrelationID together with the ID
        /// and ShutdownReason.
        /// </summary>
        private void OnRebootEnvironmentRequest(TransportMessage tm)
        {
            if (_server)
            {
                RebootEnvironmentRequest request = _rabbitHandler.OnRequestResponse<RebootEnvironmentRequest>(tm);
                _rabbitHandler.SendResponse<RebootEnvironmentResponse>(new RebootEnvironmentResponse(), tm);
                Task.Run(() =>
                {
                    RebootEnvironmentEvent?.Invoke(this, new RebootEnvironmentRequestArgs(request.ID, request.ShutdownReason, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Has no _server test, but it is subscribed only in the server branch, so it runs only for
        /// a server Listener. Forwards the network, name, time, NTP and redundancy settings for a
        /// deferred reply.
        /// </summary>
        private void OnConfigureControllerRequest(TransportMessage tm)
        {
            ConfigureControllerRequest request = _rabbitHandler.OnRequestResponse<ConfigureControllerRequest>(tm);
            Task.Run(() =>
            {
                ConfigureControllerEvent?.Invoke(this, new ConfigureControllerRequestArgs(request.IP, request.Subnet, request.Gateway, request.ControllerName, request.TimeTicks, request.TimeZoneID, request.NTPServer, request.Redundancy, request.BackupControllerIP, tm.ReplyTo, tm.CorrelationID));
            });
        }

        /// <summary>
        /// Replies SUCCESS with two null fields before the event runs, so the reply does not depend
        /// on what the handler does.
        /// </summary>
        private void OnShutdownControllerRequest(TransportMessage tm)
        {
            if (_server)
            {
                ShutdownControllerRequest request = _rabbitHandler.OnRequestResponse<ShutdownControllerRequest>(tm);
                _rabbitHandler.SendResponse<ShutdownControllerResponse>(new ShutdownControllerResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null), tm);
                Task.Run(() =>
                {
                    ShutdownControllerEvent?.Invoke(this, new ShutdownControllerRequestArgs(request.IP, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Same order as OnRebootEnvironmentRequest: an empty reply first, then the event with ID
        /// and ShutdownReason.
        /// </summary>
        private void OnShutdownEnvironmentRequest(TransportMessage tm)
        {
            if (_server)
            {
                ShutdownEnvironmentRequest request = _rabbitHandler.OnRequestResponse<ShutdownEnvironmentRequest>(tm);
                _rabbitHandler.SendResponse<ShutdownEnvironmentResponse>(new ShutdownEnvironmentResponse(), tm);
                Task.Run(() =>
                {
                    ShutdownEnvironmentEvent?.Invoke(this, new ShutdownEnvironmentRequestArgs(request.ID, request.ShutdownReason, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Shutdown requests reach every non-server Listener. Only the one whose _id equals
        /// request.ID replies and raises ShutdownEvent. For example, with _id "A", a request with
        /// ID "B" is read and then dropped without a reply.
        /// </summary>
        private void OnShutdownRequest(TransportMessage tm)
        {
            // This is the inverse of the server test used elsewhere, matching the branch that
            // subscribed this callback.
            if (!_server)
            {
                ShutdownRequest request = _rabbitHandler.OnRequestResponse<ShutdownRequest>(tm);
                // String == is ordinal, so ids that differ only in case do not match, and a null
                // _id matches only a null ID.
                if (request.ID == _id)
                {
                    // The reply is sent before the handler starts, so it is not held back by
                    // whatever the handler does.
                    _rabbitHandler.SendResponse<ShutdownResponse>(new ShutdownResponse(), tm);
                    Task.Run(() =>
                    {
                        ShutdownEvent?.Invoke(this, new ShutdownRequestArgs(request.ID, request.ShutdownReason));
                    });
                }
            }
        }

        private void OnWriteConfigRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<WriteConfigRequest>(tm);
                Task.Run(() =>
                {
                    WriteConfigEvent?.Invoke(this, new WriteConfigRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Only the Listener whose _id equals the message's AppID raises the event; the others drop
        /// the message without a reply. The answer is left to the subscriber.
        /// </summary>
        private void OnWriteIndividualConfigRequest(TransportMessage tm)
        {
            if (!_server)
            {
                WriteIndividualConfigRequest request = _rabbitHandler.OnRequestResponse<WriteIndividualConfigRequest>(tm);
                
                if (request.AppID == _id)
                {
                    Task.Run(() =>
                    {
                        WriteIndividualConfigEvent?.Invoke(this, new WriteIndividualConfigRequestArgs(tm.ReplyTo, tm.CorrelationID));
                    });
                }
            }
        }

        /// <summary>
        /// Has no role test; it is subscribed only on the non-server side. It uses the same ordinal
        /// id match as OnShutdownRequest and sends no reply itself.
        /// </summary>
        private void OnLoadConfigurationFilesRequest(TransportMessage tm)
        {
            LoadConfigurationFilesRequest request = _rabbitHandler.OnRequestResponse<LoadConfigurationFilesRequest>(tm);
            if (_id == request.ID)
            {
                Task.Run(() =>
                {
                    LoadConfigurationFilesEvent?.Invoke(this, new LoadConfigurationFilesRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Reads the notice and raises the event on the callback thread, forwarding the request id,
        /// Count and TotalSize.
        /// </summary>
        private void OnLogsReady(TransportMessage tm)
        {
            LogsReady request = _rabbitHandler.OnRequestResponse<LogsReady>(tm);
            LogsReadyEvent?.Invoke(this, new LogsReadyArgs(request.GetLogsRequestID, request.Count, request.TotalSize));
        }

        /// <summary>
        /// Forwards only the FileName. The file content is not part of these args, and the reply is
        /// deferred.
        /// </summary>
        private void OnUploadConfigFilesRequest(TransportMessage tm)
        {
            if (_server)
            {
                UploadConfigFilesRequest request = _rabbitHandler.OnRequestResponse<UploadConfigFilesRequest>(tm);
                Task.Run(() =>
                {
                    UploadConfigFilesEvent?.Invoke(this, new UploadConfigFilesRequestArgs(request.FileName, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        private void OnUploadControllerSoftwareRequest(TransportMessage tm)
        {
            if (_server)
            {
                UploadControllerSoftwareRequest request = _rabbitHandler.OnRequestResponse<UploadControllerSoftwareRequest>(tm);
                Task.Run(() =>
                {
                    UploadControllerSoftwareEvent?.Invoke(this, new UploadControllerSoftwareRequestArgs(request.FileName, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Forwards both FileName and FileData, so the license content travels inside the event
        /// args.
        /// </summary>
        private void OnUploadRedudnantLicenseRequest(TransportMessage tm)
        {
            if (_server)
            {
                UploadRedundantLicenseRequest request = _rabbitHandler.OnRequestResponse<UploadRedundantLicenseRequest>(tm);
                Task.Run(() =>
                {
                    UploadRedundantLicenseEvent?.Invoke(this, new UploadRedundantLicenseRequestArgs(request.FileName, request.FileData, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Same as OnUploadRedudnantLicenseRequest, but uses the Redundancy namespace request type.
        /// </summary>
        private void OnUploadRedudnantLicenseToBackupRequest(TransportMessage tm)
        {
            if (_server)
            {
                Messages.Redundancy.Requests.UploadRedundantLicenseToBackupRequest request = _rabbitHandler.OnRequestResponse<Messages.Redundancy.Requests.UploadRedundantLicenseToBackupRequest>(tm);
                Task.Run(() =>
                {
                    UploadRedundantLicenseToBackupEvent?.Invoke(this, new UploadRedundantLicenseToBackupRequestArgs( request.FileName, request.FileData, tm.ReplyTo, tm.CorrelationID ));
                });
            }
        }

        /// <summary>
        /// Forwards only the FileName, with the reply left to the subscriber.
        /// </summary>
        private void OnUploadRXTXFirmwareRequest(TransportMessage tm)
        {
            if (_server)
            {
                UploadRXTXFirmwareRequest request = _rabbitHandler.OnRequestResponse<UploadRXTXFirmwareRequest>(tm);
                Task.Run(() =>
                {
                    UploadRXTXFirmwareEvent?.Invoke(this, new UploadRXTXFirmwareRequestArgs(request.FileName, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Differs from the other upload callbacks: the SUCCESS reply is sent inside the task, only
        /// after every handler for the chunk has returned.
        /// </summary>
        private void OnUploadFileChunkRequest(TransportMessage tm)
        {
            if (_server)
            {
                UploadFileChunkRequest request = _rabbitHandler.OnRequestResponse<UploadFileChunkRequest>(tm);
                Task.Run(() =>
                {
                    // Forwards the file name, the chunk data and the chunk number, so subscribers
                    // can place each chunk.
                    UploadFileChunkEvent?.Invoke(this, new UploadFileChunkRequestArgs(request.FileName, request.Data, request.ChunkNumber));
                    // If a handler throws, this line is not reached and no reply is sent for that
                    // chunk.
                    _rabbitHandler.SendResponse<UploadFileChunkResponse>(new UploadFileChunkResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null), tm);
                });
            }
        }

        /// <summary>
        /// Subscribed on the non-server side. It raises the event with empty args and forwards
        /// nothing from the notice.
        /// </summary>
        private void OnConfigsDeleted(TransportMessage tm)
        {
            _rabbitHandler.OnRequestResponse<ConfigsDeleted>(tm);
            Task.Run(() =>
            {
                ConfigsDeletedEvent?.Invoke(this, new ConfigsDeletedArgs());
            });
        }

        /// <summary>
        /// Forwards ShutdownType and invokes synchronously, so a slow handler delays this callback.
        /// </summary>
        private void OnEnvironmentReboot(TransportMessage tm)
        {
            EnvironmentReboot response = _rabbitHandler.OnRequestResponse<EnvironmentReboot>(tm);
            EnvironmentRebootEvent?.Invoke(this, new EnvironmentRebootEventArgs(response.ShutdownType));
        }

        /// <summary>
        /// Same as OnEnvironmentReboot for the shutdown notice.
        /// </summary>
        private void OnEnvironmentShutdown(TransportMessage tm)
        {
            EnvironmentShutdown response = _rabbitHandler.OnRequestResponse<EnvironmentShutdown>(tm);
            EnvironmentShutdownEvent?.Invoke(this, new EnvironmentShutdownEventArgs(response.ShutdownType));
        }

        /// <summary>
        /// Forwards the sender IP, controller type, config hash list, version and primary flag; the
        /// reply is left to the subscriber.
        /// </summary>
        private void OnPingRequest(TransportMessage tm)
        {
            if (_server)
            {
                PingRequest request = _rabbitHandler.OnRequestResponse<PingRequest>(tm);
                Task.Run(() =>
                {
                    PingEvent?.Invoke(this, new PingRequestArgs(request.SenderIP, request.ControllerType, request.RedundantConfigHashList, request.Version, request.IsPrimary, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Forwards only routing fields; the request body is read and discarded.
        /// </summary>
        private void OnResetRedundantControllerRequest(TransportMessage tm)
        {
            if (_server)
            {
                _rabbitHandler.OnRequestResponse<ResetRedundantControllerRequest>(tm);
                Task.Run(() =>
                {
                    ResetRedundantControllerEvent?.Invoke(this, new ResetRedundantControllerRequestArgs(tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Forwards the redundancy setting with the primary and backup IPs.
        /// </summary>
        private void OnSetRedundancyInfo(TransportMessage tm)
        {
            if (_server)
            {
                SetRedundancyInfoRequest request = _rabbitHandler.OnRequestResponse<SetRedundancyInfoRequest>(tm);
                Task.Run(() =>
                {
                    SetRedundancyInfoEvent?.Invoke(this, new SetRedundancyInfoRequestArgs(request.Redundancy, request.PrimaryIP, request.BackupIP, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Forwards the sender IP and the zipped config directory contents as they arrived.
        /// </summary>
        private void OnSyncDataPushRequest(TransportMessage tm)
        {
            if (_server)
            {
                SyncDataPushRequest request = _rabbitHandler.OnRequestResponse<SyncDataPushRequest>(tm);
                Task.Run(() =>
                {
                    SyncDataPushEvent?.Invoke(this, new SyncDataPushRequestArgs(request.SenderIP, request.ZippedContentsOfConfigDirectory, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Has no role test; it is subscribed only in the server branch.
        /// </summary>
        private void OnRabbitTestRequest(TransportMessage tm)
        {
            _rabbitHandler.OnRequestResponse<RabbitTestRequest>(tm);
            Task.Run(() =>
            {
                RabbitTestEvent?.Invoke(this, new RabbitTestRequestArgs(tm.ReplyTo, tm.CorrelationID));
            });
        }

        /// <summary>
        /// Passes the whole StartAppsRequest object to the args rather than selected fields.
        /// </summary>
        private void OnStartAppsRequest(TransportMessage tm)
        {
            if (_server)
            {
                StartAppsRequest request = _rabbitHandler.OnRequestResponse<StartAppsRequest>(tm);
                Task.Run(() =>
                {
                    StartAppsEvent?.Invoke(this, new StartAppsRequestArgs(request, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Like OnStartAppsRequest, it hands the full request object to subscribers.
        /// </summary>
        private void OnStopAppsRequest(TransportMessage tm)
        {
            if (_server)
            {
                StopAppsRequest request = _rabbitHandler.OnRequestResponse<StopAppsRequest>(tm);
                Task.Run(() =>
                {
                    StopAppsEvent?.Invoke(this, new StopAppsRequestArgs(request, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Forwards only the IP of the request with the routing fields.
        /// </summary>
        private void OnStopAppStartRequest(TransportMessage tm)
        {
            if (_server)
            {
                StopAppStartRequest request = _rabbitHandler.OnRequestResponse<StopAppStartRequest>(tm);
                Task.Run(() =>
                {
                    StopAppStartEvent?.Invoke(this, new StopAppStartRequestArgs(request.IP, tm.ReplyTo, tm.CorrelationID));
                });
            }
        }

        /// <summary>
        /// Lets subscribers answer a deferred request using the ReplyTo and CorrelationID they got
        /// in the event args.
        /// </summary>
        public void SendResponse<TResponse>(TResponse response, string replyTo, string correlationID)
        {
            // This is the public path for deferred replies: it routes the response to replyTo,
            // tagged with correlationID. Call it only before Dispose, which sets _rabbitHandler to
            // null.
            _rabbitHandler.SendResponse(response, replyTo, correlationID);
        }

        /// <summary>
        /// Owned by this Listener: created in the constructor and disposed and cleared in
        /// Dispose(bool).
        /// </summary>
        private RabbitHandler _rabbitHandler;
        /// <summary>
        /// Identity that addressed messages on the non-server side are matched against.
        /// </summary>
        private string _id;
        /// <summary>
        /// Set once in the constructor. It chooses the subscription set and is rechecked by most
        /// callbacks.
        /// </summary>
        private bool _server;

        #region IDisposable

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool _disposed = false;

        //This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Releases the handler, then tells the runtime the finalizer no longer needs to run
            // for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor for Listener.
        /// </summary>
        ~Listener()
        {
            // On the finalizer path, false is passed so the RabbitHandler, a managed object that
            // may already be finalized, is left alone.
            Dispose(false);
        }

        /// <summary>
        /// After the first call, later calls return at once, so disposing twice disposes the
        /// handler only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    // Clearing the field drops this Listener's reference to the disposed handler.
                    _rabbitHandler = null;
                }
            }

            // Set on both paths, including the finalizer path where nothing is released.
            _disposed = true;
        }
        #endregion
    }
}
