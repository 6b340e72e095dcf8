/*
 * Exposes a fixed set of typed request calls, their blocking twins, and broadcast notices, all
 * routed through one RabbitHandler created in the constructor. Each async method passes its
 * request object and two numeric arguments to the handler's DoRequestAsync, with the request and
 * response types fixed by the generic arguments. Each Sync method wraps the matching async method,
 * so both share the same arguments. Fanout methods hand a message to FanoutMessage and return
 * without a reply. The handler field is the only shared state. Dispose(true) disposes it once and
 * sets it to null, so every call must happen before disposal.
 */
using static Echo.Extensions.Utilities;
using Echo.Messages;
using Echo.Messages.Interprocess.Enums;
using Echo.Messages.Interprocess.Fanout;
using Echo.Messages.Interprocess.Requests;
using Echo.Messages.Interprocess.Responses;
using Echo.Messages.Redundancy.Fanout;
using Echo.Messages.Redundancy.Requests;
using Echo.Messages.Redundancy.Responses;
using SetRedundancyInfoRequest = Echo.Messages.Redundancy.Requests.SetRedundancyInfoRequest;
using SetRedundancyInfoResponse = Echo.Messages.Redundancy.Responses.SetRedundancyInfoResponse;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using RabbitMQ.Client;
using System;
using System.Threading.Tasks;

namespace Echo.Interprocess.Requestor
{
    /// <summary>
    /// Pairs a finalizer with a virtual Dispose(bool). A derived class can override Dispose(bool)
    /// to release its own resources, but it has to call the base version or the handler will not be
    /// disposed.
    /// </summary>
    public class Requestor : IDisposable
    {
        /// <summary>
        /// This single handler carries every request and broadcast this class sends. The
        /// constructor creates it and Dispose(true) sets it to null. After that, any member that
        /// reads it throws NullReferenceException, including Connected, every async and Sync
        /// request, and every fanout method.
        /// </summary>
        RabbitHandler _rabbitHandler;
        private string _id;

        /// <summary>
        /// Dispose(bool) sets this flag as its last step. A second call, from Dispose() or from the
        /// finalizer, then returns at once, so the handler is disposed only once.
        /// </summary>
        bool _disposed = false;

        /// <summary>
        /// Reads the handler's state at the moment of the call; nothing is cached. Once the handler
        /// field has been set to null, reading this property throws instead of returning false.
        /// </summary>
        public bool Connected => _rabbitHandler.Connected;

        public Requestor(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer, string id)
        {
            // GetType().Name is evaluated at run time. A plain Requestor passes "Requestor", while
            // a derived class passes its own type name. The tracer, message processor and
            // serializer go straight to the handler; this class keeps no reference to them.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            _id = id;
        }

        #region Async
        #region Request
        /// <summary>
        /// Each async request is a one-line forward. It passes the request object, then 0, then a
        /// third value, and returns the handler's Task unawaited. Most methods pass 30000 as the
        /// third value. ResetRedundantController and SetRedundancyInfo pass 20000, SyncDataPush
        /// passes 10000 and Ping passes 5000. Copying a neighbouring line to add a request
        /// therefore copies its value too. These methods are not marked async, so anything
        /// DoRequestAsync throws before returning its Task reaches the caller directly, not inside
        /// the Task.
        /// </summary>
        public Task<AppStartedResponse> AppStarted(AppStartedRequest request) => _rabbitHandler.DoRequestAsync<AppStartedRequest, AppStartedResponse>(request, 0, 30000);
        public Task<DeleteConfigsResponse> DeleteConfigs(DeleteConfigsRequest request) => _rabbitHandler.DoRequestAsync<DeleteConfigsRequest, DeleteConfigsResponse>(request, 0, 30000);
        public Task<DeleteRedundantConfigsResponse> DeleteRedundantConfigs(DeleteRedundantConfigsRequest request) => _rabbitHandler.DoRequestAsync<DeleteRedundantConfigsRequest, DeleteRedundantConfigsResponse>(request, 0, 30000);
        public Task<GetConfigFilesResponse> GetConfigFiles(GetConfigFilesRequest request) => _rabbitHandler.DoRequestAsync<GetConfigFilesRequest, GetConfigFilesResponse>(request, 0, 30000);
        public Task<GetControllerConfigurationResponse> GetControllerConfiguration(GetControllerConfigurationRequest request) => _rabbitHandler.DoRequestAsync<GetControllerConfigurationRequest, GetControllerConfigurationResponse>(request, 0, 30000);
        public Task<GetControllerStatusResponse> GetControllerStatus(GetControllerStatusRequest request) => _rabbitHandler.DoRequestAsync<GetControllerStatusRequest, GetControllerStatusResponse>(request, 0, 30000);
        public Task<GetDebugLicenseResponse> GetDebugLicense(GetDebugLicenseRequest request) => _rabbitHandler.DoRequestAsync<GetDebugLicenseRequest, GetDebugLicenseResponse>(request, 0, 30000);
        /// <summary>
        /// This method breaks the naming pattern: the response type is GetLogsConfirmationResponse,
        /// not a type named after the request. GetLogsSync returns the same type, so both lines
        /// must change together.
        /// </summary>
        public Task<GetLogsConfirmationResponse> GetLogs(GetLogsRequest request) => _rabbitHandler.DoRequestAsync<GetLogsRequest, GetLogsConfirmationResponse>(request, 0, 30000);
        public Task<GetLogsDeleteResponse> GetLogsDelete(GetLogsDeleteRequest request) => _rabbitHandler.DoRequestAsync<GetLogsDeleteRequest, GetLogsDeleteResponse>(request, 0, 30000);
        public Task<GetLogsPartResponse> GetLogsPart(GetLogsPartRequest request) => _rabbitHandler.DoRequestAsync<GetLogsPartRequest, GetLogsPartResponse>(request, 0, 30000);
        public Task<GetRedundantLicenseKeyResponse> GetRedundantLicenseKey(GetRedundantLicenseKeyRequest request) => _rabbitHandler.DoRequestAsync<GetRedundantLicenseKeyRequest, GetRedundantLicenseKeyResponse>(request, 0, 30000);
        public Task<GetRedundantLicenseKeyFromBackupResponse> GetRedundantLicenseKeyFromBackup(GetRedundantLicenseKeyFromBackupRequest request) => _rabbitHandler.DoRequestAsync<GetRedundantLicenseKeyFromBackupRequest, GetRedundantLicenseKeyFromBackupResponse>(request, 0, 30000);
        public Task<GetRedundantLicensingResponse> GetRedundantLicensing(GetRedundantLicensingRequest request) => _rabbitHandler.DoRequestAsync<GetRedundantLicensingRequest, GetRedundantLicensingResponse>(request, 0, 30000);
        public Task<GetTransmissionCapResponse> GetTransmissionCap(GetTransmissionCapRequest request) => _rabbitHandler.DoRequestAsync<GetTransmissionCapRequest, GetTransmissionCapResponse>(request, 0, 30000);
        public Task<HeartbeatResponse> Heartbeat(HeartbeatRequest request) => _rabbitHandler.DoRequestAsync<HeartbeatRequest, HeartbeatResponse>(request, 0, 30000);
        public Task<ResetControllerResponse> ResetController(ResetControllerRequest request) => _rabbitHandler.DoRequestAsync<ResetControllerRequest, ResetControllerResponse>(request, 0, 30000);
        /// <summary>
        /// One of the few requests that passes 20000 instead of 30000. ResetRedundantControllerSync
        /// inherits the same value through its wrapper.
        /// </summary>
        public Task<ResetRedundantControllerResponse> ResetRedundantController(ResetRedundantControllerRequest request) => _rabbitHandler.DoRequestAsync<ResetRedundantControllerRequest, ResetRedundantControllerResponse>(request, 0, 20000);
        public Task<RebootEnvironmentResponse> RebootEnvironment(RebootEnvironmentRequest request) => _rabbitHandler.DoRequestAsync<RebootEnvironmentRequest, RebootEnvironmentResponse>(request, 0, 30000);
        public Task<ConfigureControllerResponse> ConfigureController(ConfigureControllerRequest request) => _rabbitHandler.DoRequestAsync<ConfigureControllerRequest, ConfigureControllerResponse>(request, 0, 30000);
        public Task<ShutdownControllerResponse> ShutdownController(ShutdownControllerRequest request) => _rabbitHandler.DoRequestAsync<ShutdownControllerRequest, ShutdownControllerResponse>(request, 0, 30000);
        public Task<ShutdownEnvironmentResponse> ShutdownEnvironment(ShutdownEnvironmentRequest request) => _rabbitHandler.DoRequestAsync<ShutdownEnvironmentRequest, ShutdownEnvironmentResponse>(request, 0, 30000);
        public Task<ShutdownResponse> Shutdown(ShutdownRequest request) => _rabbitHandler.DoRequestAsync<ShutdownRequest, ShutdownResponse>(request, 0, 30000);
        public Task<StartAppStartResponse> StartAppStart(StartAppStartRequest request) => _rabbitHandler.DoRequestAsync<StartAppStartRequest, StartAppStartResponse>(request, 0, 30000);
        public Task<RevertToBackupResponse> RevertToBackup(RevertToBackupRequest request) => _rabbitHandler.DoRequestAsync<RevertToBackupRequest, RevertToBackupResponse>(request, 0, 30000);
        public Task<LoadConfigurationFilesResponse> LoadConfigurationFiles(LoadConfigurationFilesRequest request) => _rabbitHandler.DoRequestAsync<LoadConfigurationFilesRequest, LoadConfigurationFilesResponse>(request, 0, 30000);
        public Task<UploadConfigFilesResponse> UploadConfigFiles(UploadConfigFilesRequest request) => _rabbitHandler.DoRequestAsync<UploadConfigFilesRequest, UploadConfigFilesResponse>(request, 0, 30000);
        public Task<UploadControllerSoftwareResponse> UploadControllerSoftware(UploadControllerSoftwareRequest request) => _rabbitHandler.DoRequestAsync<UploadControllerSoftwareRequest, UploadControllerSoftwareResponse>(request, 0, 30000);
        public Task<UploadRedundantLicenseResponse> UploadRedundantLicense(UploadRedundantLicenseRequest request) => _rabbitHandler.DoRequestAsync<UploadRedundantLicenseRequest, UploadRedundantLicenseResponse>(request, 0, 30000);
        public Task<UploadRedundantLicenseToBackupResponse> UploadRedundantLicenseToBackup(UploadRedundantLicenseToBackupRequest request) => _rabbitHandler.DoRequestAsync<UploadRedundantLicenseToBackupRequest, UploadRedundantLicenseToBackupResponse>(request, 0, 30000);
        public Task<UploadRXTXFirmwareResponse> UploadRXTXFirmware(UploadRXTXFirmwareRequest request) => _rabbitHandler.DoRequestAsync<UploadRXTXFirmwareRequest, UploadRXTXFirmwareResponse>(request, 0, 30000);
        public Task<UploadFileChunkResponse> UploadFileChunk(UploadFileChunkRequest request) => _rabbitHandler.DoRequestAsync<UploadFileChunkRequest, UploadFileChunkResponse>(request, 0, 30000);
        /// <summary>
        /// Ping passes 5000, the smallest third argument in the class. PingSync uses it as well,
        /// because the wrapper calls this method.
        /// </summary>
        public Task<PingResponse> Ping(PingRequest request) => _rabbitHandler.DoRequestAsync<PingRequest, PingResponse>(request, 0, 5000);
        public Task<SetRedundancyInfoResponse> SetRedundancyInfo(SetRedundancyInfoRequest request) => _rabbitHandler.DoRequestAsync<SetRedundancyInfoRequest, SetRedundancyInfoResponse>(request, 0, 20000);
        /// <summary>
        /// SyncDataPush passes 10000, unlike the 30000 most neighbouring requests use.
        /// </summary>
        public Task<SyncDataPushResponse> SyncDataPush(SyncDataPushRequest request) => _rabbitHandler.DoRequestAsync<SyncDataPushRequest, SyncDataPushResponse>(request, 0, 10000);
        public Task<RabbitTestResponse> RabbitTest(RabbitTestRequest request) => _rabbitHandler.DoRequestAsync<RabbitTestRequest, RabbitTestResponse>(request, 0, 30000);
        public Task<StartAppsResponse> StartApps(StartAppsRequest request) => _rabbitHandler.DoRequestAsync<StartAppsRequest, StartAppsResponse>(request, 0, 30000);
        public Task<StopAppsResponse> StopApps(StopAppsRequest request) => _rabbitHandler.DoRequestAsync<StopAppsRequest, StopAppsResponse>(request, 0, 30000);
        public Task<StopAppStartResponse> StopAppStart(StopAppStartRequest request) => _rabbitHandler.DoRequestAsync<StopAppStartRequest, StopAppStartResponse>(request, 0, 30000);
        public Task<WriteConfigResponse> WriteConfig(WriteConfigRequest request) => _rabbitHandler.DoRequestAsync<WriteConfigRequest, WriteConfigResponse>(request, 0, 30000);
        public Task<WriteIndividualConfigResponse> WriteIndividualConfig(WriteIndividualConfigRequest request) => _rabbitHandler.DoRequestAsync<WriteIndividualConfigRequest, WriteIndividualConfigResponse>(request, 0, 30000);
        #endregion
        #endregion

        #region Synchronous
        #region Request
        /// <summary>
        /// Each Sync method passes a lambda calling its async twin to AsyncHelper.RunSync. It
        /// returns the response itself rather than a Task, so the calling thread does not get
        /// control back until a response is produced. The arguments live only in the async line, so
        /// editing that line changes both forms. For example, changing Ping's 5000 also changes
        /// PingSync.
        /// </summary>
        public AppStartedResponse AppStartedSync(AppStartedRequest request) => AsyncHelper.RunSync(() => AppStarted(request));
        public DeleteConfigsResponse DeleteConfigsSync(DeleteConfigsRequest request) => AsyncHelper.RunSync(() => DeleteConfigs(request));
        public DeleteRedundantConfigsResponse DeleteRedundantConfigsSync(DeleteRedundantConfigsRequest request) => AsyncHelper.RunSync(() => DeleteRedundantConfigs(request));
        public GetConfigFilesResponse GetConfigFilesSync(GetConfigFilesRequest request) => AsyncHelper.RunSync(() => GetConfigFiles(request));
        public GetControllerConfigurationResponse GetControllerConfigurationSync(GetControllerConfigurationRequest request) => AsyncHelper.RunSync(() => GetControllerConfiguration(request));
        public GetControllerStatusResponse GetControllerStatusSync(GetControllerStatusRequest request) => AsyncHelper.RunSync(() => GetControllerStatus(request));
        public GetDebugLicenseResponse GetDebugLicenseSync(GetDebugLicenseRequest request) => AsyncHelper.RunSync(() => GetDebugLicense(request));
        /// <summary>
        /// Returns GetLogsConfirmationResponse, matching the return type of GetLogs.
        /// </summary>
        public GetLogsConfirmationResponse GetLogsSync(GetLogsRequest request) => AsyncHelper.RunSync(() => GetLogs(request));
        public GetLogsDeleteResponse GetLogsDeleteSync(GetLogsDeleteRequest request) => AsyncHelper.RunSync(() => GetLogsDelete(request));
        public GetLogsPartResponse GetLogsPartSync(GetLogsPartRequest request) => AsyncHelper.RunSync(() => GetLogsPart(request));
        public GetRedundantLicenseKeyResponse GetRedundantLicenseKeySync(GetRedundantLicenseKeyRequest request) => AsyncHelper.RunSync(() => GetRedundantLicenseKey(request));
        public GetRedundantLicenseKeyFromBackupResponse GetRedundantLicenseKeyFromBackupSync(GetRedundantLicenseKeyFromBackupRequest request) => AsyncHelper.RunSync(() => GetRedundantLicenseKeyFromBackup(request));
        public GetRedundantLicensingResponse GetRedundantLicensingSync(GetRedundantLicensingRequest request) => AsyncHelper.RunSync(() => GetRedundantLicensing(request));
        public GetTransmissionCapResponse GetTransmissionCapSync(GetTransmissionCapRequest request) => AsyncHelper.RunSync(() => GetTransmissionCap(request));
        public HeartbeatResponse HeartbeatSync(HeartbeatRequest request) => AsyncHelper.RunSync(() => Heartbeat(request));
        public ResetControllerResponse ResetControllerSync(ResetControllerRequest request) => AsyncHelper.RunSync(() => ResetController(request));
        public ResetRedundantControllerResponse ResetRedundantControllerSync(ResetRedundantControllerRequest request) => AsyncHelper.RunSync(() => ResetRedundantController(request));
        public RebootEnvironmentResponse RebootEnvironmentSync(RebootEnvironmentRequest request) => AsyncHelper.RunSync(() => RebootEnvironment(request));
        public ConfigureControllerResponse ConfigureControllerSync(ConfigureControllerRequest request) => AsyncHelper.RunSync(() => ConfigureController(request));
        public ShutdownControllerResponse ShutdownControllerSync(ShutdownControllerRequest request) => AsyncHelper.RunSync(() => ShutdownController(request));
        public ShutdownEnvironmentResponse ShutdownEnvironmentSync(ShutdownEnvironmentRequest request) => AsyncHelper.RunSync(() => ShutdownEnvironment(request));
        public ShutdownResponse ShutdownSync(ShutdownRequest request) => AsyncHelper.RunSync(() => Shutdown(request));
        public StartAppStartResponse StartAppStartSync(StartAppStartRequest request) => AsyncHelper.RunSync(() => StartAppStart(request));
        public RevertToBackupResponse RevertToBackupSync(RevertToBackupRequest request) => AsyncHelper.RunSync(() => RevertToBackup(request));
        public LoadConfigurationFilesResponse LoadConfigurationFilesSync(LoadConfigurationFilesRequest request) => AsyncHelper.RunSync(() => LoadConfigurationFiles(request));
        public UploadConfigFilesResponse UploadConfigFilesSync(UploadConfigFilesRequest request) => AsyncHelper.RunSync(() => UploadConfigFiles(request));
        public UploadControllerSoftwareResponse UploadControllerSoftwareSync(UploadControllerSoftwareRequest request) => AsyncHelper.RunSync(() => UploadControllerSoftware(request));
        public UploadRedundantLicenseResponse UploadRedundantLicenseSync(UploadRedundantLicenseRequest request) => AsyncHelper.RunSync(() => UploadRedundantLicense(request));
        public UploadRedundantLicenseToBackupResponse UploadRedundantLicenseToBackupSync(UploadRedundantLicenseToBackupRequest request) => AsyncHelper.RunSync(() => UploadRedundantLicenseToBackup(request));
        public UploadRXTXFirmwareResponse UploadRXTXFirmwareSync(UploadRXTXFirmwareRequest request) => AsyncHelper.RunSync(() => UploadRXTXFirmware(request));
        public PingResponse PingSync(PingRequest request) => AsyncHelper.RunSync(() => Ping(request));
        public SetRedundancyInfoResponse SetRedundancyInfoSync(SetRedundancyInfoRequest request) => AsyncHelper.RunSync(() => SetRedundancyInfo(request));
        public SyncDataPushResponse SyncDataPushSync(SyncDataPushRequest request) => AsyncHelper.RunSync(() => SyncDataPush(request));
        public RabbitTestResponse RabbitTestSync(RabbitTestRequest request) => AsyncHelper.RunSync(() => RabbitTest(request));
        public StartAppsResponse StartAppsSync(StartAppsRequest request) => AsyncHelper.RunSync(() => StartApps(request));
        public StopAppsResponse StopAppsSync(StopAppsRequest request) => AsyncHelper.RunSync(() => StopApps(request));
        public StopAppStartResponse StopAppStartSync(StopAppStartRequest request) => AsyncHelper.RunSync(() => StopAppStart(request));
        public WriteConfigResponse WriteConfigSync(WriteConfigRequest request) => AsyncHelper.RunSync(() => WriteConfig(request));
        public WriteIndividualConfigResponse WriteIndividualConfigSync(WriteIndividualConfigRequest request) => AsyncHelper.RunSync(() => WriteIndividualConfig(request));
        #endregion
        #endregion

        #region Fanout
        /// <summary>
        /// This is the only broadcast that builds its own message: a new, empty ConfigsDeleted, so
        /// callers pass nothing. ControllerRestarting, ControllerShuttingDown and LogsReady forward
        /// an object the caller built. FanoutEnvironmentShutdown builds its message from the
        /// shutdown kind. No broadcast waits for a reply.
        /// </summary>
        public void ConfigsDeleted() => _rabbitHandler.FanoutMessage(new ConfigsDeleted());
        /// <summary>
        /// The caller builds the message, so its contents reach FanoutMessage unchanged.
        /// </summary>
        public void ControllerRestarting(ControllerRestarting controllerRestarting) => _rabbitHandler.FanoutMessage(controllerRestarting);
        public void ControllerShuttingDown(ControllerShuttingDown controllerShuttingDown) => _rabbitHandler.FanoutMessage(controllerShuttingDown);
        /// <summary>
        /// Picks the notice type from the shutdown kind. Both reboot kinds send
        /// `EnvironmentReboot`. `None` and `SHUTDOWN` send `EnvironmentShutdown`. Any other
        /// value sends nothing and returns silently. A new `ShutdownType` member therefore has to
        /// be added to one of these groups, or no notice is broadcast for it.
        /// </summary>
        public void FanoutEnvironmentShutdown(ShutdownType shutdownType)
        {
            switch (shutdownType)
            {
                case ShutdownType.REBOOT:
                case ShutdownType.ForcedReboot:
                    // The shutdown kind is stored inside the message, so receivers can still tell
                    // REBOOT from ForcedReboot even though both share the EnvironmentReboot type.
                    // For example, ForcedReboot becomes new
                    // EnvironmentReboot(ShutdownType.ForcedReboot).
                    _rabbitHandler.FanoutMessage(new EnvironmentReboot(shutdownType));
                    return;
                case ShutdownType.None:
                case ShutdownType.SHUTDOWN:
                    // The same applies here: None and SHUTDOWN each travel inside
                    // EnvironmentShutdown, so a receiver that needs to tell them apart has to read
                    // the carried value, not the message type.
                    _rabbitHandler.FanoutMessage(new EnvironmentShutdown(shutdownType));
                    return;
            }
        }
        /// <summary>
        /// Forwards the caller's LogsReady object as is. Like the other fanout calls, it goes
        /// through the handler field, so it must be called before Dispose.
        /// </summary>
        public void LogsReady(LogsReady logsReady) => _rabbitHandler.FanoutMessage(logsReady);
        #endregion

        public void Dispose()
        {
            // Dispose(true) releases the handler first. GC.SuppressFinalize then takes this object
            // off the finalization queue, so the finalizer will not run a second, pointless
            // Dispose(false) later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose() was never called. It passes false, so Dispose(bool) leaves the
        /// handler alone. During finalization that managed object may already have been finalized,
        /// so the finalizer only marks this instance as disposed.
        /// </summary>
        ~Requestor() => Dispose(false);

        protected virtual void Dispose(bool disposing)
        {
            // Returning early makes repeated Dispose calls harmless: once the flag is set, neither
            // the handler check nor the flag assignment runs again.
            if (_disposed)
                return;

            // The handler is released only on the explicit path, where disposing is true. The null
            // check means this block never calls Dispose on a field that has already been cleared.
            if (disposing && _rabbitHandler != null)
            {
                _rabbitHandler.Dispose();
                // Clearing the field drops this object's reference to the disposed handler. It is
                // also why members that use the handler throw after disposal instead of reaching a
                // disposed object.
                _rabbitHandler = null;
            }

            // The flag is set whether disposing is true or false, so a finalizer pass also marks
            // the instance as done.
            _disposed = true;
        }
    }
}
