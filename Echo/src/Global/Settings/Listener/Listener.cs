/*
 * Receives global settings messages through a RabbitHandler and turns each into a .NET event. The
 * constructor registers one handler per request type plus one for the SettingsChanged fanout; each
 * handler reads the message with OnRequestResponse and raises the matching event with the
 * message's data. For requests, the event args also carry ReplyTo and CorrelationID, which a
 * subscriber hands back to SendResponse to answer; the handlers here raise events and do not reply
 * themselves. Dispose releases the RabbitHandler, after which the listener cannot receive or
 * answer anything.
 */
using System;
using Echo.Messages.GlobalSettings.EventArgs;
using Echo.Messages.GlobalSettings.EventArgs.Requests;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using Echo.Messages.GlobalSettings.Requests;
using Echo.Messages.GlobalSettings.Fanout;

namespace Echo.Global.Settings.Listener
{
    public class Listener : IDisposable
    {
        // Private constructor fields
        private RabbitHandler _rabbitHandler;

        // Public events
        public event EventHandler<GetSettingsRequestArgs> GetSettingsEvent;
        /// <summary>
        /// Every request event's args pair the request's payload with the incoming ReplyTo and
        /// CorrelationID; GetSettingsEvent above carries only those two, since the get request
        /// contributes no fields.
        /// </summary>
        public event EventHandler<SetActiveRS232ServerRequestArgs> SetActiveRS232ServerEvent;
        public event EventHandler<SetWallFastSwitchModeRequestArgs> SetWallFastSwitchModeEvent;
        public event EventHandler<SetJsonApiTcpRequestArgs> SetJsonApiTcpEvent;
        public event EventHandler<SetSecurityLevelRequestArgs> SetSecurityLevelEvent;
        public event EventHandler<SetServerPropertiesRequestArgs> SetServerPropertiesEvent;
        public event EventHandler<SetXYSwitchTcpRequestArgs> SetXYSwitchTcpEvent;
        /// <summary>
        /// Raised for the SettingsChanged fanout; its args hold only the settings, with no reply
        /// details, so there is nothing to pass to SendResponse.
        /// </summary>
        public event EventHandler<SettingsChangedEventArgs> SettingsChangedEvent;

    
        // Constructor
        public Listener(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // Create the rabbit handler 
            _rabbitHandler = new RabbitHandler(this.GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);

            // Subscribe the rabbit handler for the message subscriptions
            Subscribe();
        }

        /// <summary>
        /// Each handler is registered under the message class's full name as returned by
        /// Type.ToString, so renaming or moving a message class changes the name it is registered
        /// under.
        /// </summary>
        private void Subscribe()
        {
            // Add the event consumers
            _rabbitHandler.Subscribe(typeof(GetSettingsRequest).ToString(), OnGetSettingsRequest);
            _rabbitHandler.Subscribe(typeof(SetActiveRS232ServerRequest).ToString(), OnSetActiveRS232ServerRequest);
            _rabbitHandler.Subscribe(typeof(SetWallFastSwitchModeRequest).ToString(), OnSetWallFastSwitchModeRequest);
            _rabbitHandler.Subscribe(typeof(SetJsonApiTcpRequest).ToString(), OnSetJsonApiTcpRequest);
            _rabbitHandler.Subscribe(typeof(SetSecurityLevelRequest).ToString(), OnSetSecurityLevelRequest);
            _rabbitHandler.Subscribe(typeof(SetServerPropertiesRequest).ToString(), OnSetServerPropertiesRequest);
            _rabbitHandler.Subscribe(typeof(SetXYSwitchTcpRequest).ToString(), OnSetXYSwitchTcpRequest);
            
            // Subscribe to fanouts
            _rabbitHandler.Subscribe(typeof(SettingsChanged).ToString(), OnSettingsChanged);

        }

        /// <summary>
        /// The deserialized request is discarded because the event needs only the reply details. As
        /// in every handler here, the ?. invocation means a message arriving while no one
        /// subscribes raises nothing and gets no reply from this class.
        /// </summary>
        private void OnGetSettingsRequest(TransportMessage tm)
        {
            // Get the request
            _rabbitHandler.OnRequestResponse<GetSettingsRequest>(tm);

            // Publish the Event
            GetSettingsEvent?.Invoke(this, new GetSettingsRequestArgs(tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Passes ActiveServer on unchanged; any check of its value is left to the event's
        /// subscriber.
        /// </summary>
        private void OnSetActiveRS232ServerRequest(TransportMessage tm)
        {
            // Get the request
            SetActiveRS232ServerRequest request = _rabbitHandler.OnRequestResponse<SetActiveRS232ServerRequest>(tm);

            // Publish the Event
            SetActiveRS232ServerEvent?.Invoke(this, new SetActiveRS232ServerRequestArgs(   request.ActiveServer,
                                                                                tm.ReplyTo, 
                                                                                tm.CorrelationID));
        }


        /// <summary>
        /// Forwards the request's Enabled flag with the reply details.
        /// </summary>
        private void OnSetWallFastSwitchModeRequest(TransportMessage tm)
        {
            // Get the request
            SetWallFastSwitchModeRequest request = _rabbitHandler.OnRequestResponse<SetWallFastSwitchModeRequest>(tm);

            // Publish the Event
            SetWallFastSwitchModeEvent?.Invoke(this, new SetWallFastSwitchModeRequestArgs(  request.Enabled,
                                                                                            tm.ReplyTo, 
                                                                                            tm.CorrelationID));
        }
        /// <summary>
        /// Same shape as the fast-switch handler: Enabled plus ReplyTo and CorrelationID.
        /// </summary>
        private void OnSetJsonApiTcpRequest(TransportMessage tm)
        {
            // Get the request
            SetJsonApiTcpRequest request = _rabbitHandler.OnRequestResponse<SetJsonApiTcpRequest>(tm);

            // Publish the Event 
            SetJsonApiTcpEvent?.Invoke(this, new SetJsonApiTcpRequestArgs( request.Enabled,
                                                                          tm.ReplyTo,
                                                                          tm.CorrelationID));
        }
        /// <summary>
        /// Forwards SecurityLevel as read from the message.
        /// </summary>
        private void OnSetSecurityLevelRequest(TransportMessage tm)
        {
            // Get the request
            SetSecurityLevelRequest request = _rabbitHandler.OnRequestResponse<SetSecurityLevelRequest>(tm);

            // Publish the Event
            SetSecurityLevelEvent?.Invoke(this, new SetSecurityLevelRequestArgs( request.SecurityLevel,
                                                                                tm.ReplyTo,
                                                                                tm.CorrelationID));
        }
        /// <summary>
        /// Forwards the whole ServerPropretyList as one argument; subscribers receive the request's
        /// own list object.
        /// </summary>
        private void OnSetServerPropertiesRequest(TransportMessage tm)
        {
            // Get the request
            SetServerPropertiesRequest request = _rabbitHandler.OnRequestResponse<SetServerPropertiesRequest>(tm);

            // Publish the Event
            SetServerPropertiesEvent?.Invoke(this, new SetServerPropertiesRequestArgs(request.ServerPropretyList,
                                                                                      tm.ReplyTo,
                                                                                      tm.CorrelationID));
        }
        /// <summary>
        /// Forwards Enabled for the XY switch TCP setting.
        /// </summary>
        private void OnSetXYSwitchTcpRequest(TransportMessage tm)
        {
            // Get the request
            SetXYSwitchTcpRequest request = _rabbitHandler.OnRequestResponse<SetXYSwitchTcpRequest>(tm);

            // Publish the Event
            SetXYSwitchTcpEvent?.Invoke(this, new SetXYSwitchTcpRequestArgs(request.Enabled,
                                                                            tm.ReplyTo,
                                                                            tm.CorrelationID));
        }

        /// <summary>
        /// A fanout is read through the same OnRequestResponse call as requests, but its event
        /// takes only Settings and drops ReplyTo and CorrelationID.
        /// </summary>
        private void OnSettingsChanged(TransportMessage tm)
        {
            // Get the fanout message
            SettingsChanged fanoutMessage = _rabbitHandler.OnRequestResponse<SettingsChanged>(tm);

            // Publish the Event
            SettingsChangedEvent?.Invoke(this, new SettingsChangedEventArgs(fanoutMessage.Settings));
        }

        /// <summary>
        /// The type parameter is the response type. Any response type is accepted.
        /// </summary>
        public void SendResponse<TResponse>(TResponse response, string replyTo, string correlationID)
        {
            // Subscribers pass back the ReplyTo and CorrelationID from the event args of the
            // request they answer; both go to RabbitHandler.SendResponse unchanged along with the
            // response object.
            _rabbitHandler.SendResponse(response, replyTo, correlationID);
        }

        #region IDisposable Support
        bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// In this class only Dispose() calls this, always with true; there is no finalizer, so the
        /// false path never disposes anything.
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
