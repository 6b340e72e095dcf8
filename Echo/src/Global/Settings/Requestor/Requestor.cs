/*
 * Sends global settings requests over a RabbitHandler and returns the replies. Each async method
 * forwards its request to DoRequestAsync with the same two extra arguments, 0 and 30000, and
 * returns that task as is; each Sync method blocks on the same call through AsyncHelper.RunSync.
 * FanoutSettingsChanged broadcasts new settings as the SettingsChanged message the Listener
 * subscribes to, and Dispose releases the handler.
 */
using System;
using System.Threading.Tasks;
using Echo.Messages.GlobalSettings.EventArgs;
using Echo.Messages.GlobalSettings.EventArgs.Requests;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Messages.GlobalSettings.Requests;
using Echo.Messages.Responses;
using Echo.Utilities;
using Echo.Messages.GlobalSettings.Responses;
using Echo.Extensions;
using static Echo.Extensions.Utilities;
using Echo.Messages.GlobalSettings.Fanout;

namespace Echo.Global.Settings.Requestor
{
    public class Requestor : IRequestor
    {
        // Private constructor fields
        private RabbitHandler _rabbitHandler;

        // Public events
        public event EventHandler<SettingsChangedEventArgs> SettingsChangedEvent;

        /// <summary>
        /// The handler is named after this class, as the Listener names its own; no subscriptions
        /// are made here, so this class only sends.
        /// </summary>
        public Requestor(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // Create the rabbit handler 
            _rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
        }

        public Task<GetSettingsResponse> GetSettings(GetSettingsRequest request)
        {
            // Every request method passes 0 and 30000 to DoRequestAsync, so changing either for
            // all requests means editing each method.
            return _rabbitHandler.DoRequestAsync<GetSettingsRequest, GetSettingsResponse>(request, 0, 30000);
        }
        public Task<SetActiveRS232ServerResponse> SetActiveRS232Server(SetActiveRS232ServerRequest request)
        {
            return _rabbitHandler.DoRequestAsync<SetActiveRS232ServerRequest, SetActiveRS232ServerResponse>(request, 0, 30000);
        }
        public Task<SetWallFastSwitchModeResponse> SetWallFastSwitchMode(SetWallFastSwitchModeRequest request)
        {
            return _rabbitHandler.DoRequestAsync<SetWallFastSwitchModeRequest, SetWallFastSwitchModeResponse>(request, 0, 30000);
        }
        public Task<SetJsonApiTcpResponse> SetJsonApiTcp(SetJsonApiTcpRequest request)

        {
            return _rabbitHandler.DoRequestAsync<SetJsonApiTcpRequest, SetJsonApiTcpResponse>(request, 0, 30000);

        }
        public Task<SetSecurityLevelResponse> SetSecurityLevel(SetSecurityLevelRequest request)
        {
            return _rabbitHandler.DoRequestAsync<SetSecurityLevelRequest, SetSecurityLevelResponse>(request, 0, 30000);
        }
        public Task<SetServerPropertiesResponse> SetServerProperties(SetServerPropertiesRequest request)
        {
            return _rabbitHandler.DoRequestAsync<SetServerPropertiesRequest, SetServerPropertiesResponse>(request, 0, 30000);
        }
        public Task<SetXYSwitchTcpResponse> SetXYSwitchTcp(SetXYSwitchTcpRequest request)
        {
            return _rabbitHandler.DoRequestAsync<SetXYSwitchTcpRequest, SetXYSwitchTcpResponse>(request, 0, 30000);
        }

        public GetSettingsResponse GetSettingsSync(GetSettingsRequest request)
        {
            // RunSync starts the call on the default thread-pool scheduler, unwraps the inner task
            // and blocks with GetAwaiter().GetResult(), so the request's continuations do not need
            // the blocked caller's synchronization context and a failure rethrows the original
            // exception rather than an AggregateException.
            return AsyncHelper.RunSync(() => GetSettings(request));
        }
        public SetActiveRS232ServerResponse SetActiveRS232ServerSync(SetActiveRS232ServerRequest request)
        {
            return AsyncHelper.RunSync(() => SetActiveRS232Server(request));
        }
        public SetWallFastSwitchModeResponse SetWallFastSwitchModeSync(SetWallFastSwitchModeRequest request)
        {
            return AsyncHelper.RunSync(() => SetWallFastSwitchMode(request));
        }
        public SetJsonApiTcpResponse  SetJsonApiTcpSync(SetJsonApiTcpRequest request)
        {
            return AsyncHelper.RunSync(() => SetJsonApiTcp(request));
        }
        public SetSecurityLevelResponse SetSecurityLevelSync(SetSecurityLevelRequest request)
        {
            return AsyncHelper.RunSync(() => SetSecurityLevel(request));
        }
        public SetServerPropertiesResponse SetServerPropertiesSync(SetServerPropertiesRequest request)
        {
            return AsyncHelper.RunSync(() => SetServerProperties(request));
        }
        public SetXYSwitchTcpResponse SetXYSwitchTcpSync(SetXYSwitchTcpRequest request)
        {
            return AsyncHelper.RunSync(() => SetXYSwitchTcp(request));
        }
        /// <summary>
        /// Empty here, whereas MockRequestor reloads from disk and raises SettingsChangedEvent;
        /// through IRequestor the two behave differently.
        /// </summary>
        public void ReloadConfiguration()
        {
            
        }

        public void FanoutSettingsChanged(Messages.GlobalSettings.Settings settings)
        {
            // Wraps the settings in the same SettingsChanged type the Listener registers its
            // fanout handler under, which raises that listener's SettingsChangedEvent.
            var fanoutMessage = new SettingsChanged(settings);
            _rabbitHandler.FanoutMessage(fanoutMessage);
        }
 
        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Disposes and clears the RabbitHandler on the first call only; in this class only
        /// Dispose() calls this, always with true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_rabbitHandler != null)
                    {
                        _rabbitHandler.Dispose();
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
