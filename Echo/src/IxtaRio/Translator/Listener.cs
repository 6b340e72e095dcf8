/*
 * Listener turns incoming broker messages into .NET events. The constructor builds a RabbitHandler
 * and then registers one callback per message type. Each callback decodes the TransportMessage
 * into its typed message through OnRequestResponse, copies selected fields into a new event-args
 * object, and raises the matching event only if something is subscribed. Dispose releases the
 * RabbitHandler once and clears the reference.
 */
using System;
using Echo.Tracing;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Utilities;
using Echo.Messages.IxtaRio.Fanout;
using Echo.Messages.IxtaRio.EventArgs.Fanout;

namespace Echo.IxtaRio.Translator
{
    public class Listener : IDisposable
    {
        public event EventHandler<DeviceConnectedArgs> DeviceConnectedEvent;
        public event EventHandler<DeviceDisconnectedArgs> DeviceDisconnectedEvent;
        public event EventHandler<DeviceInfoAvailableArgs> DeviceInfoAvailableEvent;
        public event EventHandler<FirmwareUpdateStartArgs> FirmwareUpdateStartEvent;
        public event EventHandler<FirmwareUpdateEndArgs> FirmwareUpdateEndEvent;
        public event EventHandler<FirmwareUpdateProgressArgs> FirmwareUpdatProgressEvent;
        public event EventHandler<I2CArgs> I2CEvent;
        public event EventHandler<IRReceivedArgs> IRReceivedEvent;
        public event EventHandler<RequestCompleteArgs> RequestCompleteEvent;
        public event EventHandler<RS232ReceivedArgs> RS232ReceivedEvent;
        public event EventHandler<SettingsChangedArgs> SettingsChangedEvent;
        private RabbitHandler _rabbitHandler;

        public Listener(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // GetType().Name is the runtime class name, so a derived class passes its own name
            // rather than "Listener".
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            // Subscribe must run after _rabbitHandler is assigned, because every registration
            // calls into it; swapping these two lines would throw a NullReferenceException.
            Subscribe();
        }

        #region Message Subscriptions
        private void Subscribe()
        {
            // Each key is the namespace-qualified type name from typeof(...).ToString(), so
            // renaming or moving a message type changes the key its callback is registered under.
            _rabbitHandler.Subscribe(typeof(DeviceConnected).ToString(), OnDeviceConnected);
            _rabbitHandler.Subscribe(typeof(DeviceDisconnected).ToString(), OnDeviceDisconnected);
            _rabbitHandler.Subscribe(typeof(DeviceInfoAvailable).ToString(), OnDeviceInfoAvailable);
            _rabbitHandler.Subscribe(typeof(FirmwareUpdateStart).ToString(), OnFirmwareUpdateStart);
            _rabbitHandler.Subscribe(typeof(FirmwareUpdateEnd).ToString(), OnFirmwareUpdateEnd);
            _rabbitHandler.Subscribe(typeof(FirmwareUpdateProgress).ToString(), OnFirmwareUpdateProgress);
            _rabbitHandler.Subscribe(typeof(I2C).ToString(), OnI2C);
            _rabbitHandler.Subscribe(typeof(IRReceived).ToString(), OnIRRecieved);
            _rabbitHandler.Subscribe(typeof(RequestComplete).ToString(), OnRequestComplete);
            _rabbitHandler.Subscribe(typeof(RS232Received).ToString(), OnRS232Received);
            _rabbitHandler.Subscribe(typeof(SettingsChanged).ToString(), OnSettingsChanged);
        }
        #endregion

        #region Message Subscription Handlers

        void OnDeviceConnected(TransportMessage tm)
        {
            // Only DeviceID from the decoded message reaches subscribers; any other fields on
            // DeviceConnected are not passed on.
            var msg = _rabbitHandler.OnRequestResponse<DeviceConnected>(tm);
            DeviceConnectedEvent?.Invoke(this, new DeviceConnectedArgs(msg.DeviceID));
        }

        void OnDeviceDisconnected(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<DeviceDisconnected>(tm);
            DeviceDisconnectedEvent?.Invoke(this, new DeviceDisconnectedArgs(msg.DeviceID));
        }

        void OnDeviceInfoAvailable(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<DeviceInfoAvailable>(tm);
            DeviceInfoAvailableEvent?.Invoke(this, new DeviceInfoAvailableArgs(msg.DeviceID));
        }

        private void OnFirmwareUpdateProgress(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<FirmwareUpdateProgress>(tm);
            // Progress and Total are passed through unconverted, so a subscriber wanting a
            // percentage computes it itself, for example Progress 25 and Total 200 give 12.5
            // percent.
            FirmwareUpdatProgressEvent?.Invoke(this, new FirmwareUpdateProgressArgs(msg.DeviceID, msg.Progress, msg.Total));
        }

        private void OnFirmwareUpdateStart(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<FirmwareUpdateStart>(tm);
            FirmwareUpdateStartEvent?.Invoke(this, new FirmwareUpdateStartArgs(msg.DeviceID));
        }

        private void OnFirmwareUpdateEnd(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<FirmwareUpdateEnd>(tm);
            FirmwareUpdateEndEvent?.Invoke(this, new FirmwareUpdateEndArgs(msg.DeviceID));
        }

        private void OnI2C(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<I2C>(tm);
            I2CEvent?.Invoke(this, new I2CArgs(msg.DeviceID));
        }

        private void OnIRRecieved(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<IRReceived>(tm);
            // Unlike the device-state callbacks, this one forwards the received Data along with
            // DeviceID.
            IRReceivedEvent?.Invoke(this, new IRReceivedArgs(msg.DeviceID, msg.Data));
        }

        private void OnRequestComplete(TransportMessage tm)
        {
            // The decoded RequestComplete is discarded, and the event carries empty args, so
            // subscribers learn only that a completion message arrived, not which request it
            // belongs to.
            _rabbitHandler.OnRequestResponse<RequestComplete>(tm);
            RequestCompleteEvent?.Invoke(this, new RequestCompleteArgs());
        }

        private void OnRS232Received(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<RS232Received>(tm);
            // Data and StreamIndex are forwarded unchanged alongside DeviceID.
            RS232ReceivedEvent?.Invoke(this, new RS232ReceivedArgs(msg.DeviceID, msg.Data, msg.StreamIndex));
        }

        private void OnSettingsChanged(TransportMessage tm)
        {
            var msg = _rabbitHandler.OnRequestResponse<SettingsChanged>(tm);
            SettingsChangedEvent?.Invoke(this, new SettingsChangedArgs(msg.DeviceID));
        }
        #endregion


        #region IDisposable Support
        /// <summary>
        /// Once set, this flag turns every later Dispose call into a no-op.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// The RabbitHandler is released only when disposing is true, but the instance is marked
        /// disposed in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if(_rabbitHandler != null)
                    {
                        _rabbitHandler.Dispose();
                        // Clearing the field after disposing means the Connected-style access
                        // pattern used elsewhere cannot reach a disposed handler through this
                        // reference.
                        _rabbitHandler = null;
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
