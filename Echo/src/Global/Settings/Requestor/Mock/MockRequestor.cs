/*
 * Implements IRequestor in process: instead of sending messages, each request is applied directly
 * to a local GlobalSettings object and answered with a SUCCESS response. Every async method builds
 * a cold Task around that work and runs it synchronously on the calling thread, so the task it
 * returns has already finished; the Sync variants just read its Result. ReloadConfiguration
 * reloads the settings from disk and raises SettingsChangedEvent, and Dispose disposes both the
 * settings object and the tracer handed to the constructor.
 */
using System;
using System.Threading.Tasks;
using Echo.Messages.GlobalSettings.EventArgs;
using Echo.Messages.GlobalSettings.EventArgs.Requests;
using Echo.Tracing;
using Echo.Messages.GlobalSettings.Requests;
using Echo.Utilities;
using Echo.Messages.GlobalSettings.Responses;

namespace Echo.Global.Settings.Requestor.Mock
{
    public class MockRequestor : IRequestor
    {
        // Private constructor fields
        private GlobalSettings _globalSettings;
        /// <summary>
        /// The tracer is disposed by this class's Dispose, so a caller sharing it elsewhere loses
        /// it when the requestor is disposed.
        /// </summary>
        private ITracer _tracer;
        private bool _saveToFile = false;

        /// <summary>
        /// Flag: Has Dispose already been called?
        /// </summary>
        bool disposedValue = false;

        // Public events
        public event EventHandler<SettingsChangedEventArgs> SettingsChangedEvent;

        public MockRequestor(ITracer tracer, bool saveToFile)
        {
            _saveToFile = saveToFile;
            _tracer = tracer;
            // The settings object gets the same tracer and the saveToFile flag; how the flag
            // affects saving is decided by GlobalSettings.
            _globalSettings = new GlobalSettings(_tracer, _saveToFile);
        }

        public Task<GetSettingsResponse> GetSettings(GetSettingsRequest request)
        {
            // RunSynchronously executes the body on this thread before returning; an exception
            // thrown inside is stored in the task, making it faulted, rather than thrown from this
            // method.
            Task<GetSettingsResponse> result = new Task<GetSettingsResponse>(() =>
                {
                    // Reports SUCCESS with null for the other two constructor arguments, and hands
                    // out whatever object GlobalSettings.Settings returns; no copy is made in this
                    // method.
                    return new GetSettingsResponse(Messages.Responses.Response.Statuses.SUCCESS,
                                                   null, null) { Settings = _globalSettings.Settings };
                });
            result.RunSynchronously();
            return result;
        }
        public Task<SetActiveRS232ServerResponse> SetActiveRS232Server(SetActiveRS232ServerRequest request)
        {
            Task<SetActiveRS232ServerResponse> result = new Task<SetActiveRS232ServerResponse>(() =>
            {
                // The requested server goes straight to GlobalSettings, and SUCCESS follows unless
                // that call throws, in which case the task is faulted instead.
                _globalSettings.SetActiveServer(request.ActiveServer);
                return new SetActiveRS232ServerResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null);
            });
            result.RunSynchronously();
            return result;
        }
        public Task<SetJsonApiTcpResponse> SetJsonApiTcp(SetJsonApiTcpRequest request)

        {
            Task<SetJsonApiTcpResponse> result = new Task<SetJsonApiTcpResponse>(() =>
            {
                // Each setter below follows the same pattern: one GlobalSettings call with the
                // request field, then an unconditional SUCCESS response.
                _globalSettings.EnableJsonApiTcp(request.Enabled);
                return new SetJsonApiTcpResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null);
            });
            result.RunSynchronously();
            return result;

        }
        public Task<SetSecurityLevelResponse> SetSecurityLevel(SetSecurityLevelRequest request)
        {
            Task<SetSecurityLevelResponse> result = new Task<SetSecurityLevelResponse>(() =>
            {
                _globalSettings.SetSecurityLevel(request.SecurityLevel);
                return new SetSecurityLevelResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null);
            });
            result.RunSynchronously();
            return result;
        }
        public Task<SetServerPropertiesResponse> SetServerProperties(SetServerPropertiesRequest request)
        {
            Task<SetServerPropertiesResponse> result = new Task<SetServerPropertiesResponse>(() =>
            {
                // Passes the request's ServerPropretyList object itself to GlobalSettings.
                _globalSettings.SetServerProperties(request.ServerPropretyList);
                return new SetServerPropertiesResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null);
            });
            result.RunSynchronously();
            return result;
        }
        public Task<SetWallFastSwitchModeResponse> SetWallFastSwitchMode(SetWallFastSwitchModeRequest request)
        {
            Task<SetWallFastSwitchModeResponse> result = new Task<SetWallFastSwitchModeResponse>(() =>
            {
                _globalSettings.EnableWallFastSwitchMode(request.Enabled);
                return new SetWallFastSwitchModeResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null);
            });
            result.RunSynchronously();
            return result;
        }
        public Task<SetXYSwitchTcpResponse> SetXYSwitchTcp(SetXYSwitchTcpRequest request)
        {
            Task<SetXYSwitchTcpResponse> result = new Task<SetXYSwitchTcpResponse>(() =>
            {
                _globalSettings.EnableXYSwitchTcp(request.Enabled);
                return new SetXYSwitchTcpResponse(Messages.Responses.Response.Statuses.SUCCESS, null, null);
            });
            result.RunSynchronously();
            return result;
        }
        public GetSettingsResponse GetSettingsSync(GetSettingsRequest request)
        {
            // Because the task has already run, Result does not wait; if the body threw, Result
            // throws an AggregateException wrapping that exception.
            return GetSettings(request).Result;
        }
        public SetActiveRS232ServerResponse SetActiveRS232ServerSync(SetActiveRS232ServerRequest request)
        {
            return SetActiveRS232Server(request).Result;
        }
        public SetJsonApiTcpResponse SetJsonApiTcpSync (SetJsonApiTcpRequest request)
        {
            return SetJsonApiTcp(request).Result;
        }
        public SetSecurityLevelResponse SetSecurityLevelSync(SetSecurityLevelRequest request)
        {
            return SetSecurityLevel(request).Result;
        }
        public SetServerPropertiesResponse SetServerPropertiesSync(SetServerPropertiesRequest request)
        {
            return SetServerProperties(request).Result;
        }
        public SetWallFastSwitchModeResponse SetWallFastSwitchModeSync(SetWallFastSwitchModeRequest request)
        {
            return SetWallFastSwitchMode(request).Result;
        }
        public SetXYSwitchTcpResponse SetXYSwitchTcpSync(SetXYSwitchTcpRequest request)
        {
            return SetXYSwitchTcp(request).Result;
        }
        public void ReloadConfiguration()
        {
            // Reload uses the stored tracer; if ReloadFromDisk throws, no SettingsChangedEvent is
            // raised.
            _globalSettings.ReloadFromDisk(_tracer);
            // Publish that the settings have changed
            SettingsChangedEvent?.Invoke(this, new SettingsChangedEventArgs(_globalSettings.Settings));
        }

        #region IDisposable Support

        /// <summary>
        /// Disposes GlobalSettings first and then the tracer, nulling each so a second pass skips
        /// them; in this class only Dispose() calls this, with true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_globalSettings != null)
                    {
                        _globalSettings.Dispose();
                        _globalSettings = null;
                    }

                    if (_tracer != null)
                    {
                        _tracer.Dispose();
                        _tracer = null;
                    }
                }
                // Set even when disposing is false, so any later call does nothing.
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
