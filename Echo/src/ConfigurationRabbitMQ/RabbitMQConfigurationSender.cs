using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Echo.Tracing;
using Echo.MessageProcessor;
using Echo.Configuration;
using Echo.Messages;
using Echo.Messages.Config;
using Echo.Messages.Config.Fanout;
using Echo.Messages.Config.Requests;
using Echo.Messages.Config.Responses;
using Echo.MessageSerializerDeserializer;
using Echo.Utilities;
using static Echo.Extensions.Utilities;
using Echo.Messages.Enums;

namespace Echo.ConfigurationRabbitMQ
{
    /// <summary>
    /// Provides an API for calling the Configuration Service.
    /// </summary>
    public class RabbitMQConfigurationSender : IConfigurationRequestor, IDisposable
    {
        #region Fields
        private RabbitHandler _rabbitHandler;
        private bool _disposed;
        #endregion

        #region IDisposable
        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer runs only if Dispose was never called, because Dispose suppresses
        /// finalization. It passes false, so the handler is left alone; it may already have been
        /// finalized itself.
        /// </summary>
        ~RabbitMQConfigurationSender()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are no-ops once the instance has been marked disposed.
            if (_disposed)
            {
                return;
            }

            // Managed members are released only on an explicit Dispose, never from the finalizer
            // thread.
            if (disposing)
            {
                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    // The reference is cleared so that a second pass through this block cannot
                    // dispose the handler twice.
                    _rabbitHandler = null;
                }
            }

            // The flag is set on both paths, so after a finalizer run a later Dispose call also
            // does nothing.
            _disposed = true;
        }
        #endregion

        #region constructor
        /// <summary>
        /// Configuration Sender Constructor.
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="messageProcessor"></param>
        /// <param name="messageSerializerDeserializer"></param>
        public RabbitMQConfigurationSender(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // GetType().Name is the runtime type, so a subclass passes its own name to the
            // handler, not this class's name.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer); 
        }
        #endregion

        #region IConfigurationSender
        #region Request-Response

        #region DisplayArray
        /// <summary>
        /// Sends the update display array response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendUpdateDisplayArrayResponse(UpdateDisplayArrayResponse response, string replyTo, string correlationID)
        {
            // Replies to an incoming request. The replyTo and correlationID come from that
            // request, so the caller can match this reply to it.
            this._rabbitHandler.SendResponse<UpdateDisplayArrayResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Sends the delete display arrays by ID response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendDeleteDisplayArraysByIDResponse(DeleteDisplayArrayByIDResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<DeleteDisplayArrayByIDResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Sets the last layout on display array response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SetLastLayoutOnDisplayArrayResponse(SetLastLayoutOnDisplayArrayResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<SetLastLayoutOnDisplayArrayResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Sends the display arrays by ID to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendDisplayArraysByIDToRequest(GetDisplayArrayByIDResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetDisplayArrayByIDResponse>(response, replyTo, correlationID);
            // True is returned whenever SendResponse returns without throwing. The result does not
            // report delivery.
            return true;
        }

        /// <summary>
        /// Gets the display array by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns>GetDisplayArrayByIDResponse.</returns>
        public GetDisplayArrayByIDResponse GetDisplayArraysByID(string encryptedAuthToken, List<string> id)
        {
            GetDisplayArraysByIDRequest request = new GetDisplayArraysByIDRequest(encryptedAuthToken, id);
            return this._rabbitHandler.DoRequest<GetDisplayArraysByIDRequest, GetDisplayArrayByIDResponse>(request);
        }

        /// <summary>
        /// Gets the display array by id.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The id.</param>
        /// <returns>GetDisplayArrayByIDResponse.</returns>
        public GetDisplayArrayByIDResponse GetDisplayArraysByID(string encryptedAuthToken, string id)
        {
            // The single id is wrapped in a one-element list, so the same request type serves both
            // overloads. A null id becomes a list holding one null.
            List<string> idList = new List<string>();
            idList.Add(id);
            GetDisplayArraysByIDRequest request = new GetDisplayArraysByIDRequest(encryptedAuthToken, idList);
            return this._rabbitHandler.DoRequest<GetDisplayArraysByIDRequest, GetDisplayArrayByIDResponse>(request);
        }

        /// <summary>
        /// Creates the display array.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="displayArrayConfiguration">The display array configuration.</param>
        /// <returns>CreateDisplayArrayResponse object</returns>
        public CreateDisplayArrayResponse CreateDisplayArray(string encryptedAuthToken, DisplayArrayConfigurationObject displayArrayConfiguration)
        {
            CreateDisplayArrayRequest request = new CreateDisplayArrayRequest(encryptedAuthToken, displayArrayConfiguration);
            return this._rabbitHandler.DoRequest<CreateDisplayArrayRequest, CreateDisplayArrayResponse>(request);
        }

        /// <summary>
        /// Deletes the display array by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns>DeleteDisplayArrayByIDResponse object</returns>
        public DeleteDisplayArrayByIDResponse DeleteDisplayArrayByID(string encryptedAuthToken, string id)
        {
            // A one-element list, so the reply has the same shape as a multi-id delete.
            DeleteDisplayArrayByIDRequest request = new DeleteDisplayArrayByIDRequest(encryptedAuthToken, new List<string>() { id });
            return this._rabbitHandler.DoRequest<DeleteDisplayArrayByIDRequest, DeleteDisplayArrayByIDResponse>(request);
        }

        /// <summary>
        /// Sets the last layout on display array.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="displayArrayID">The display array id.</param>
        /// <param name="layout">The layout.</param>
        /// <returns>SetLastLayoutOnDisplayArrayResponse.</returns>
        public SetLastLayoutOnDisplayArrayResponse SetLastLayoutOnDisplayArray(string encryptedAuthToken, Guid displayArrayID, DisplayArrayLayoutObject layout)
        {
            // This blocks the calling thread until the async request completes, by way of
            // AsyncHelper.RunSync.
            return AsyncHelper.RunSync(() => this.SetLastLayoutOnDisplayArrayAsync(encryptedAuthToken, displayArrayID, layout));
        }

        /// <summary>
        /// Sets the last layout on display array async.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="displayArrayID">The display array id.</param>
        /// <param name="layout">The layout.</param>
        /// <returns>A task containing a SetLastLayoutOnDisplayArrayResponse object.</returns>
        public Task<SetLastLayoutOnDisplayArrayResponse> SetLastLayoutOnDisplayArrayAsync(string encryptedAuthToken, Guid displayArrayID, DisplayArrayLayoutObject layout)
        {
            SetLastLayoutOnDisplayArrayRequest request = new SetLastLayoutOnDisplayArrayRequest(encryptedAuthToken, displayArrayID, layout);
            return this._rabbitHandler.DoRequestAsync<SetLastLayoutOnDisplayArrayRequest, SetLastLayoutOnDisplayArrayResponse>(request);
        }

        /// <summary>
        /// Deletes the display arrays by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns>DeleteDisplayArrayByIDResponse object</returns>
        public DeleteDisplayArrayByIDResponse DeleteDisplayArrayByID(string encryptedAuthToken, List<string> id)
        {
            DeleteDisplayArrayByIDRequest request = new DeleteDisplayArrayByIDRequest(encryptedAuthToken, id);
            return this._rabbitHandler.DoRequest<DeleteDisplayArrayByIDRequest, DeleteDisplayArrayByIDResponse>(request);
        }

        /// <summary>
        /// Updates the display array.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="displayArray">The display array.</param>
        /// <returns>UpdateDisplayArrayResponse object</returns>
        public UpdateDisplayArrayResponse UpdateDisplayArray(string encryptedAuthToken, DisplayArrayConfigurationObject displayArray)
        {
            UpdateDisplayArrayRequest request = new UpdateDisplayArrayRequest(encryptedAuthToken, displayArray);
            return this._rabbitHandler.DoRequest<UpdateDisplayArrayRequest, UpdateDisplayArrayResponse>(request);
        }

        /// <summary>
        /// Creates the new display array response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void CreateNewDisplayArrayResponse(CreateDisplayArrayResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<CreateDisplayArrayResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Gets all DisplayArrays.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>GetAllDisplayArraysResponse object</returns>
        public GetAllDisplayArraysResponse GetAllDisplayArrays(string encryptedAuthToken)
        {
            GetAllDisplayArraysRequest request = new GetAllDisplayArraysRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<GetAllDisplayArraysRequest, GetAllDisplayArraysResponse>(request);
        }

        #endregion

        #region Fanout
        #region DisplayArray

        /// <summary>
        /// Sends all display arrays.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>True if successful.</returns>
        public bool SendAllDisplayArrays(GetAllDisplayArraysResponse response)
        {
            // This reuses the reply path with an empty replyTo and an empty correlation ID, so no
            // request is matched. Any routing of an empty replyTo is up to the handler.
            return this.SendAllDisplayArraysToRequest(response, string.Empty, string.Empty);
        }

        /// <summary>
        /// Sends all parameters in the fanout for DisplayArrayLayoutUpdatedWithData
        /// </summary>
        /// <param name="response">The fanout object that has the layoutupdatedwithdata</param>
        /// <returns></returns>
        public bool SendDisplayArrayLayoutUpdatedWithDataFanout(DisplayArrayLayoutUpdatedWithData response)
        {

            // StringEnumConverter writes enum values as their names rather than as numbers.
            // Listeners must read them as names, and renaming an enum member changes the message.
            this._rabbitHandler.FanoutMessage<DisplayArrayLayoutUpdatedWithData>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }


        /// <summary>
        /// Sends all parameters in the fanout for DisplayArrayAdded
        /// </summary>
        /// <param name="response">The fanout object that has the DisplayArrayAdded</param>
        /// <returns></returns>
        public bool SendDisplayArrayAddedFanout(DisplayArrayAdded response)
        {
            // Same enum-as-name serialization as the other display-array fanouts. Keep these
            // consistent so listeners can parse all of them the same way.
            this._rabbitHandler.FanoutMessage<DisplayArrayAdded>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends all parameters in the fanout for DisplayArrayDeleted
        /// </summary>
        /// <param name="response">The fanout object that has the DisplayArrayDeleted</param>
        /// <returns></returns>
        public bool SendDisplayDeletedFanout(DisplayArrayDeleted response)
        {
            this._rabbitHandler.FanoutMessage<DisplayArrayDeleted>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }
        /// <summary>
        /// Sends all parameters in the fanout for DisplayArrayUpdated
        /// </summary>
        /// <param name="response">The fanout object that has the DisplayArrayUpdated</param>
        /// <returns></returns>
        public bool SendDisplayUpdatedFanout(DisplayArrayUpdated response)
        {
            this._rabbitHandler.FanoutMessage<DisplayArrayUpdated>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends all display arrays to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendAllDisplayArraysToRequest(GetAllDisplayArraysResponse response, string replyTo, string correlationID)
        {
            // Enum values in this reply are written as names. The parameterless SendResponse calls
            // above do not pass this converter.
            this._rabbitHandler.SendResponse<GetAllDisplayArraysResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }
        #endregion
        #region Devices

        /// <summary>
        /// Sends all devices.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>True if successful.</returns>
        public bool SendAllDevices(GetAllDevicesResponse response)
        {
            // This is a send without a specific requester, built on the reply path with an empty
            // replyTo and an empty correlation ID.
            return this.SendAllDevicesToRequest(response, string.Empty, string.Empty);
        }

        /// <summary>
        /// Sends all no license.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>True if Successful.</returns>
        public bool SendAllDevicesNoLicense(GetAllDevicesNoLicenseResponse response)
        {
            // Same pattern: empty replyTo and empty correlation ID.
            return this.SendAllDevicesNoLicenseToRequest(response, string.Empty, string.Empty);
        }

        /// <summary>
        /// Sends all parameters in the fanout for DeviceAdded
        /// </summary>
        /// <param name="response">The fanout object that has the DeviceAdded</param>
        /// <returns></returns>
        public bool SendDeviceAddedFanout(DeviceAdded response)
        {

            this._rabbitHandler.FanoutMessage<DeviceAdded>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends all parameters in the fanout for DeviceDeleted
        /// </summary>
        /// <param name="response">The fanout object that has the DeviceDeleted</param>
        /// <returns></returns>
        public bool SendDeviceDeletedFanout(DeviceDeleted response)
        {
            this._rabbitHandler.FanoutMessage<DeviceDeleted>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends all parameters in the fanout for DeviceTotalUpdatedDetails
        /// </summary>
        /// <param name="response">The fanout object that has the DeviceTotalUpdatedDetails</param>
        /// <returns></returns>
        public bool SendDeviceTotalUpdatedDetailsFanout(DeviceTotalUpdatedDetails response)
        {
            this._rabbitHandler.FanoutMessage<DeviceTotalUpdatedDetails>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends all parameters in the fanout for DeviceUpdated
        /// </summary>
        /// <param name="response">The fanout object that has the DeviceUpdated</param>
        /// <returns></returns>
        public bool SendDeviceUpdatedFanout(DeviceUpdated response)
        {
            this._rabbitHandler.FanoutMessage<DeviceUpdated>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends all parameters in the fanout for IcronUpdated
        /// </summary>
        /// <param name="response">The fanout object that has the IcronUpdated</param>
        /// <returns></returns>
        public bool SendIcronUpdatedFanout(IcronUpdated response)
        {
            this._rabbitHandler.FanoutMessage<IcronUpdated>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }
        #endregion
        #region UpdateDevice

        /// <summary>
        /// Sends the update device response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendUpdateDeviceResponse(UpdateDeviceResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<UpdateDeviceResponse>(response, replyTo, correlationID);
        }
        #endregion

        #region UpdateIcron
        /// <summary>
        /// Sends the update Icron response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendUpdateIcronResponse(UpdateIcronResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<UpdateIcronResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Updates the device.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="sender">The sender.</param>
        /// <param name="device">The device.</param>
        /// <param name="writeNow">If true we pull down this variable from cms.</param>
        /// <returns>UpdateDeviceResponse object</returns>
        public UpdateDeviceResponse UpdateDevice(string encryptedAuthToken, string sender, DeviceObject device, bool writeNow = false)
        {
            // writeNow is passed through unchanged and defaults to false.
            UpdateDeviceRequest request = new UpdateDeviceRequest(encryptedAuthToken, sender, device, writeNow);
            return this._rabbitHandler.DoRequest<UpdateDeviceRequest, UpdateDeviceResponse>(request);
        }

        /// <summary>
        /// Updates the icron asynchronous.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="deviceID">The device identifier.</param>
        /// <param name="icron">The icron.</param>
        /// <returns>A task containing the update icron response</returns>
        public Task<UpdateIcronResponse> UpdateIcron(string encryptedAuthToken, string deviceID, IcronObject icron)
        {
            UpdateIcronRequest request = new UpdateIcronRequest(encryptedAuthToken, deviceID, icron);
            // This returns the pending Task without blocking, even though the name has no Async
            // suffix. Callers must await it or wait on it.
            return this._rabbitHandler.DoRequestAsync<UpdateIcronRequest, UpdateIcronResponse>(request);
        }
        #endregion
        #region DevicesByID
        /// <summary>
        /// Sends the delete devices by id response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendDeleteDevicesByIDResponse(DeleteDevicesByIDResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<DeleteDevicesByIDResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Deletes the device by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The device to delete.</param>
        /// <returns>DeleteDeviceByIDResponse</returns>
        public DeleteDevicesByIDResponse DeleteDevicesByID(string encryptedAuthToken, List<string> id)
        {
            DeleteDevicesByIDRequest request = new DeleteDevicesByIDRequest(encryptedAuthToken, id);
            return this._rabbitHandler.DoRequest<DeleteDevicesByIDRequest, DeleteDevicesByIDResponse>(request);
        }

        /// <summary>
        /// Sends all devices to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful</returns>
        public bool SendAllDevicesToRequest(GetAllDevicesResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetAllDevicesResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends factory EDID list to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendFactoryEDIDListToRequest(GetFactoryEDIDListResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetFactoryEDIDListResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends all devices no license to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendAllDevicesNoLicenseToRequest(GetAllDevicesNoLicenseResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetAllDevicesNoLicenseResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Creates the device.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="device">The device.</param>
        /// <returns>CreateDeviceResponse</returns>
        public CreateDeviceResponse CreateDevice(string encryptedAuthToken, DeviceObject device)
        {
            CreateDeviceRequest request = new CreateDeviceRequest(encryptedAuthToken, device);
            return this._rabbitHandler.DoRequest<CreateDeviceRequest, CreateDeviceResponse>(request);
        }

        /// <summary>
        /// Creates the new device request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void CreateNewDeviceResponse(CreateDeviceResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<CreateDeviceResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Sends the device connected request.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="device">The device.</param>
        public DeviceConnectedResponse DeviceConnected(string encryptedAuthToken, DeviceObject device)
        {
            DeviceConnectedRequest request = new DeviceConnectedRequest(encryptedAuthToken, device);
            return this._rabbitHandler.DoRequest<DeviceConnectedRequest, DeviceConnectedResponse>(request);
        }

        /// <summary>
        /// Sends the device connecteded response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void DeviceConnectedResponse(DeviceConnectedResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<DeviceConnectedResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Sends the set factory EDID response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendSetFactoryEDIDResponse(SetFactoryEDIDResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<SetFactoryEDIDResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Sends devices by id to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful</returns>
        public bool SendDevicesByIDToRequest(GetDevicesByIDResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetDevicesByIDResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends devices by indices to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful</returns>
        public bool SendDevicesByIndicesToRequest(GetDevicesByIndicesResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetDevicesByIndicesResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends sync devices to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful</returns>
        public bool SendSyncDevicesToRequest(SyncDevicesResponse response, string replyTo, string correlationID)
        {
            // The generic type is inferred from the argument, so this is
            // SendResponse<SyncDevicesResponse>.
            this._rabbitHandler.SendResponse(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }
        /// <summary>
        /// Sends transmitter folder setfanout.
        /// </summary>
        /// <param name="transmitterFolderSet">The transmitter folder set.</param>
        /// <returns>True if successful</returns>
        public bool SendTransmitterFolderSet(TransmitterFolderSet transmitterFolderSet)
        {
            // No converter is passed here, unlike the device fanouts. Enums in this message follow
            // whatever the handler's serializer does by default.
            _rabbitHandler.FanoutMessage(transmitterFolderSet);
            return true;
        }

        /// <summary>
        /// Sends transmitter order setfanout.
        /// </summary>
        /// <param name="transmitterOrderSet">The transmitter order set.</param>
        /// <returns>True if successful</returns>
        public bool SendTransmitterOrderSet(TransmitterOrderSet transmitterOrderSet)
        {
            // No converter is passed, as in SendTransmitterFolderSet.
            _rabbitHandler.FanoutMessage(transmitterOrderSet);
            return true;
        }

        /// <summary>
        /// Gets the factory EDIDs.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>GetEDIDListResponse</returns>
        public GetFactoryEDIDListResponse GetFactoryEDIDList(string encryptedAuthToken)
        {
            GetFactoryEDIDListRequest request = new GetFactoryEDIDListRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<GetFactoryEDIDListRequest, GetFactoryEDIDListResponse>(request);
        }

        /// <summary>
        /// Sets a factory default EDID for a device.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="deviceID">The device identifier for the device to assign the EDID to.</param>
        /// <param name="edid">This is the new edid to use.</param>
        /// <returns>SetFactoryEDIDResponse</returns>
        public SetFactoryEDIDResponse SetFactoryEDID(string encryptedAuthToken, string deviceID, string edid)
        {
            SetFactoryEDIDRequest request = new SetFactoryEDIDRequest(encryptedAuthToken, deviceID, edid);
            return this._rabbitHandler.DoRequest<SetFactoryEDIDRequest, SetFactoryEDIDResponse>(request);
        }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>DeviceResponse</returns>
        public GetAllDevicesResponse GetAllDevices(string encryptedAuthToken)
        {
            GetAllDevicesRequest request = new GetAllDevicesRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<GetAllDevicesRequest, GetAllDevicesResponse>(request);
        }

        /// <summary>
        /// Gets the connected devices.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>DeviceResponse</returns>
        public GetAllDevicesResponse GetConnectedDevices(string encryptedAuthToken)
        {
            GetConnectedDevicesRequest request = new GetConnectedDevicesRequest(encryptedAuthToken);
            // The connected-devices query is answered with the same response type as
            // GetAllDevices, so both are read the same way.
            return this._rabbitHandler.DoRequest<GetConnectedDevicesRequest, GetAllDevicesResponse>(request);
        }

        /// <summary>
        /// Gets all devices no license.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>A GetAllDevicesNoLicenseResponse response.</returns>
        public GetAllDevicesNoLicenseResponse GetAllDevicesNoLicense(string encryptedAuthToken)
        {
            GetAllDevicesNoLicenseRequest request = new GetAllDevicesNoLicenseRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<GetAllDevicesNoLicenseRequest, GetAllDevicesNoLicenseResponse>(request);
        }


        /// <summary>
        /// Gets the device by identifier.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns>Async Task containing a DeviceResponse</returns>
        public Task<GetDevicesByIDResponse> GetDevicesByIDAsync(string encryptedAuthToken, List<string> id)
        {
            GetDevicesByIDRequest request = new GetDevicesByIDRequest(encryptedAuthToken, id);
            return this._rabbitHandler.DoRequestAsync<GetDevicesByIDRequest, GetDevicesByIDResponse>(request);
        }

        /// <summary>
        /// Gets the devices by identifier.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns>DeviceResponse</returns>
        public GetDevicesByIDResponse GetDevicesByID(string encryptedAuthToken, List<string> id)
        {
            // Blocks until GetDevicesByIDAsync completes.
            return AsyncHelper.RunSync(() => this.GetDevicesByIDAsync(encryptedAuthToken, id));
        }

        /// <summary>
        /// Gets the device by id.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">Single object collection of IDs</param>
        /// <returns>GetDevicesByIDResponse.</returns>
        public GetDevicesByIDResponse GetDevicesByID(string encryptedAuthToken, string id)
        {
            // Delegates to the async single-id overload, which builds the one-element list.
            return AsyncHelper.RunSync(() => this.GetDevicesByIDAsync(encryptedAuthToken, id));
        }

        /// <summary>
        /// Gets the device by id async.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The id.</param>
        /// <returns>Async Task containing populated GetDevicesByIDResponse object</returns>
        public Task<GetDevicesByIDResponse> GetDevicesByIDAsync(string encryptedAuthToken, string id)
        {
            // A null id yields a list holding one null, not an empty list.
            List<string> ids = new List<string>() { id };
            GetDevicesByIDRequest request = new GetDevicesByIDRequest(encryptedAuthToken, ids);
            return this._rabbitHandler.DoRequestAsync<GetDevicesByIDRequest, GetDevicesByIDResponse>(request);
        }

        /// <summary>
        /// If a specific list of target group types is provided, will generate a device list
        /// from the available index values.
        /// 
        /// If an empty list is provided, a full list of available indices will be built and 
        /// returned.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="indexList">A list of indices to build</param>
        /// <param name="target">Specifies the required list TargetGroup type.</param>
        /// <returns>A GetDevicesByIndicesResponse object</returns>
        public Task<GetDevicesByIndicesResponse> GetDevicesByIndicesAsync(string encryptedAuthToken, List<uint> indexList, TargetGroups target)
        {
            // The index list and the target are sent as given. Per the summary, an empty list asks
            // for all available indices.
            GetDevicesByIndicesRequest request = new GetDevicesByIndicesRequest(encryptedAuthToken, indexList, target);
            return this._rabbitHandler.DoRequestAsync<GetDevicesByIndicesRequest, GetDevicesByIndicesResponse>(request);
        }


        /// <summary>
        /// Gets the devices by identifier, builds list of requested devices.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="indexList">The devices to build (if empty then all)</param>
        /// <param name="target">Target Group</param>
        /// <returns>DeviceList or NULL</returns>
        public GetDevicesByIndicesResponse GetDevicesByIndices(string encryptedAuthToken, List<uint> indexList, TargetGroups target)
        {
            // Blocks until the async request completes.
            return AsyncHelper.RunSync(() => this.GetDevicesByIndicesAsync(encryptedAuthToken, indexList, target));
        }

        /// <summary>
        /// Syncs the devices.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="fanout">if set to <c>true</c> [fanout].</param>
        /// <returns>Async task containing SyncDevicesResponse object</returns>
        public Task<SyncDevicesResponse> SyncDevicesAsync(string encryptedAuthToken, bool fanout)
        {
            // The fanout flag travels inside the request. This method sends no fanout itself.
            SyncDevicesRequest request = new SyncDevicesRequest(encryptedAuthToken, fanout);
            return this._rabbitHandler.DoRequestAsync<SyncDevicesRequest, SyncDevicesResponse>(request);
        }

        /// <summary>
        /// Syncs the devices.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="fanout">if set to <c>true</c> [fanout].</param>
        /// <returns>SyncDevicesResponse.</returns>
        public SyncDevicesResponse SyncDevices(string encryptedAuthToken, bool fanout)
        {
            // Blocks until the async request completes.
            return AsyncHelper.RunSync(() => this.SyncDevicesAsync(encryptedAuthToken, fanout));
        }
        #endregion

        #region SystemFirmware

        /// <summary>
        /// Gets the system firmware.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<GetSystemFirmwareResponse> GetSystemFirmware(GetSystemFirmwareRequest request)
        {
            // The caller builds the request, including any token. This method only forwards it.
            return (this._rabbitHandler.DoRequestAsync<GetSystemFirmwareRequest, GetSystemFirmwareResponse>(request));
        }

        /// <summary>
        /// Prepares the system firmware.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<PrepareSystemFirmwareResponse> PrepareSystemFirmware(PrepareSystemFirmwareRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<PrepareSystemFirmwareRequest, PrepareSystemFirmwareResponse>(request));
        }

        /// <summary>
        /// Get System Firmware Synchronously
        /// </summary>
        /// <param name="request"> Get System Firmware Request.</param>
        /// <returns>Response.</returns> 
        public GetSystemFirmwareResponse GetSystemFirmwareSync(GetSystemFirmwareRequest request)
        {
            // Blocks until the async request completes.
            return (AsyncHelper.RunSync(() => this.GetSystemFirmware(request)));
        }

        /// <summary>
        /// Prepare System Firmware Synchronously
        /// </summary>
        /// <param name="request"> Prepare System Firmware Request.</param>
        /// <returns>Response.</returns> 
        public PrepareSystemFirmwareResponse PrepareSystemFirmwareSync(PrepareSystemFirmwareRequest request)
        {
            // Blocks until the async request completes.
            return (AsyncHelper.RunSync(() => this.PrepareSystemFirmware(request)));
        }

        #endregion

        #region Folder

        #region RequestResponse

        /// <summary>
        /// Gets all folders.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<FolderGetAllResponse> GetAllFolders(FolderGetAllRequest request)
        {
            // Folder requests are built by the caller and forwarded without changes.
            return (this._rabbitHandler.DoRequestAsync<FolderGetAllRequest, FolderGetAllResponse>(request));
        }

        /// <summary>
        /// Adds the Folder.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<FolderAddResponse> AddFolder(FolderAddRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<FolderAddRequest, FolderAddResponse>(request));
        }

        /// <summary>
        /// Deletes the specified <see cref="FolderObject"/>.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<FolderDeleteResponse> DeleteFolder(FolderDeleteRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<FolderDeleteRequest, FolderDeleteResponse>(request));
        }

        /// <summary>
        /// Updates the <see cref="FolderObject"/>.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<FolderUpdateResponse> UpdateFolder(FolderUpdateRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<FolderUpdateRequest, FolderUpdateResponse>(request));
        }

        /// <summary>
        /// Sets/ removes the specified <see cref="FolderObject"/>.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<SetDeviceFolderResponse> SetDeviceFolder(SetDeviceFolderRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<SetDeviceFolderRequest, SetDeviceFolderResponse>(request));
        }

        /// <summary>
        /// Sets a device's order within a list.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<SetDeviceOrderResponse> SetDeviceOrder(SetDeviceOrderRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<SetDeviceOrderRequest, SetDeviceOrderResponse>(request));
        }

        /// <summary>
        /// Sets/ removes a layout's folder.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<SetLayoutFolderResponse> SetLayoutFolder(SetLayoutFolderRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<SetLayoutFolderRequest, SetLayoutFolderResponse>(request));
        }
        /// <summary>
        /// Forwards a layout order request, as SetLayoutFolder does for folders.
        /// </summary>
        public Task<SetLayoutOrderResponse> SetLayoutOrder(SetLayoutOrderRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<SetLayoutOrderRequest, SetLayoutOrderResponse>(request));
        }

        /// <summary>
        /// Sorts a list of devices.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public Task<SortEntityResponse> SortEntity(SortEntityRequest request)
        {
            return (this._rabbitHandler.DoRequestAsync<SortEntityRequest, SortEntityResponse>(request));
        }

        /// <summary>
        /// Gets all folders.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public FolderGetAllResponse GetAllFoldersSync(FolderGetAllRequest request)
        {
            // Each Sync method below blocks on its async counterpart through AsyncHelper.RunSync.
            return (AsyncHelper.RunSync(() => this.GetAllFolders(request)));
        }

        /// <summary>
        /// Adds the Folder.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public FolderAddResponse AddFolderSync(FolderAddRequest request)
        {
            return (AsyncHelper.RunSync(() => this.AddFolder(request)));
        }

        /// <summary>
        /// Deletes the specified <see cref="FolderObject"/>.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public FolderDeleteResponse DeleteFolderSync(FolderDeleteRequest request)
        {
            return (AsyncHelper.RunSync(() => this.DeleteFolder(request)));
        }

        /// <summary>
        /// Updates the <see cref="FolderObject"/>.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public FolderUpdateResponse UpdateFolderSync(FolderUpdateRequest request)
        {
            return (AsyncHelper.RunSync(() => this.UpdateFolder(request)));
        }

        /// <summary>
        /// Sets/ removes the specified <see cref="FolderObject"/>.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public SetDeviceFolderResponse SetDeviceFolderSync(SetDeviceFolderRequest request)
        {
            return (AsyncHelper.RunSync(() => this.SetDeviceFolder(request)));
        }

        /// <summary>
        /// Sets a device's order within a list.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public SetDeviceOrderResponse SetDeviceOrderSync(SetDeviceOrderRequest request)
        {
            return (AsyncHelper.RunSync(() => this.SetDeviceOrder(request)));
        }

        /// <summary>
        /// Sets/ removes a layout's folder synchronously.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public SetLayoutFolderResponse SetLayoutFolderSync(SetLayoutFolderRequest request)
        {
            return (AsyncHelper.RunSync(() => this.SetLayoutFolder(request)));
        }

        /// <summary>
        /// Sets the layout order synchronously.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public SetLayoutOrderResponse SetLayoutOrderSync(SetLayoutOrderRequest request)
        {
            return (AsyncHelper.RunSync(() => this.SetLayoutOrder(request)));

        }
        /// <summary>
        /// Sorts a list of devices.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Response.</returns>
        public SortEntityResponse SortEntitySync(SortEntityRequest request)
        {
            return (AsyncHelper.RunSync(() => this.SortEntity(request)));
        }
        #endregion

        #region Fanout
        /// <summary>
        /// Sends the folder added fanout.
        /// </summary>
        /// <param name="folderAdded">The folder added.</param>
        /// <returns>True if successful.</returns>
        public bool SendAddFolderFanout(FolderAdded folderAdded)
        {
            // Fire a fanout for FolderAdded
            _rabbitHandler.FanoutMessage(folderAdded);

            // Always returns true, because FanoutMessage returned without throwing.
            return true;
        }

        /// <summary>
        /// Sends the delete folder fanout.
        /// </summary>
        /// <param name="folderDeleted">The folder deleted.</param>
        /// <returns>True if successful</returns>
        public bool SendDeleteFolderFanout(FolderDeleted folderDeleted)
        {
            // Fire a fanout for FolderDeleted

            _rabbitHandler.FanoutMessage(folderDeleted);
            return true;
        }

        /// <summary>
        /// Sends the update folder fanout.
        /// </summary>
        /// <param name="folderUpdated">The folder updated.</param>
        /// <returns>True if successful</returns>
        public bool SendUpdateFolderFanout(FolderUpdated folderUpdated)
        {
            // Fire a fanout for FolderUpdated
            _rabbitHandler.FanoutMessage(folderUpdated);
            return true;
        }
        #endregion
        #endregion
        #region Layouts

        /// <summary>
        /// Sends the layout added fanout.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendLayoutAddedFanout(LayoutAdded response)
        {

            // Fire a fanout for Layout Added
            this._rabbitHandler.FanoutMessage<LayoutAdded>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends the layout deleted fanout.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>True if successful</returns>
        public bool SendLayoutDeletedFanout(LayoutDeleted response)
        {

            // Fire a fanout for Layout Deleted
            this._rabbitHandler.FanoutMessage<LayoutDeleted>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends the layout updated fanout.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>True if successful</returns>
        public bool SendLayoutUpdatedFanout(LayoutUpdated response)
        {
            // Fire a fanout for Layout Updated
            this._rabbitHandler.FanoutMessage<LayoutUpdated>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }
        /// <summary>
        /// Sends the layout folder set.
        /// </summary>
        /// <param name="layoutFolderSet">The layout folder set.</param>
        /// <returns>True if successful</returns>
        public bool SendLayoutFolderSet(LayoutFolderSet layoutFolderSet)
        {
            // No converter is passed, as with the folder fanouts.
            _rabbitHandler.FanoutMessage(layoutFolderSet);
            return true;
        }
        /// <summary>
        /// Sends the layout order set.
        /// </summary>
        /// <param name="layoutOrderSet">The layout order set.</param>
        /// <returns>True if successful</returns>
        public bool SendLayoutOrderSet(LayoutOrderSet layoutOrderSet)
        {
            // No converter is passed here either.
            _rabbitHandler.FanoutMessage(layoutOrderSet);
            return true;
        }

        #region Request-Response
        /// <summary>
        /// Deletes the layouts by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns>DeleteLayoutsByIDResponse object</returns>
        public DeleteLayoutsByIDResponse DeleteLayoutsByID(string encryptedAuthToken, List<string> id)
        {
            DeleteLayoutsByIDRequest request = new DeleteLayoutsByIDRequest(encryptedAuthToken, id);
            return this._rabbitHandler.DoRequest<DeleteLayoutsByIDRequest, DeleteLayoutsByIDResponse>(request);
        }

        /// <summary>
        /// Deletes the layouts by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public DeleteLayoutsByIDResponse DeleteLayoutsByID(string encryptedAuthToken, string id)
        {
            // A one-element list, so the reply has the same shape as a multi-id delete.
            DeleteLayoutsByIDRequest request = new DeleteLayoutsByIDRequest(encryptedAuthToken, new List<string>() { id });
            return this._rabbitHandler.DoRequest<DeleteLayoutsByIDRequest, DeleteLayoutsByIDResponse>(request);
        }

        /// <summary>
        /// Creates the new layout.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="layoutConfiguration">The layout configuration.</param>
        /// <returns>CreateLayoutResponse object</returns>
        public CreateLayoutResponse CreateNewLayout(string encryptedAuthToken, DisplayArrayLayoutObject layoutConfiguration)
        {
            CreateLayoutRequest request = new CreateLayoutRequest(encryptedAuthToken, layoutConfiguration);
            return this._rabbitHandler.DoRequest<CreateLayoutRequest, CreateLayoutResponse>(request);
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="layout">The layout.</param>
        /// <returns>UpdateLayoutResponse object</returns>
        public UpdateLayoutResponse UpdateLayout(string encryptedAuthToken, DisplayArrayLayoutObject layout)
        {
            UpdateLayoutRequest request = new UpdateLayoutRequest(encryptedAuthToken, layout);
            return this._rabbitHandler.DoRequest<UpdateLayoutRequest, UpdateLayoutResponse>(request);
        }
        /// <summary>
        /// Sends the update layout response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendUpdateLayoutResponse(UpdateLayoutResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<UpdateLayoutResponse>(response, replyTo, correlationID);
        }
        /// <summary>
        /// Sends the delete layouts by id response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void SendDeleteLayoutsByIDResponse(DeleteLayoutsByIDResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<DeleteLayoutsByIDResponse>(response, replyTo, correlationID);
        }
        /// <summary>
        /// Creates the new layout response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        public void CreateNewLayoutResponse(CreateLayoutResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<CreateLayoutResponse>(response, replyTo, correlationID);
        }

        /// <summary>
        /// Sends the layouts by ID to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendLayoutsByIDToRequest(GetLayoutsByIDResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetLayoutsByIDResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends the layouts by indices to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendLayoutsByIndicesToRequest(GetLayoutsByIndicesResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetLayoutsByIndicesResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Gets the layouts by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The identifier.</param>
        /// <returns>GetLayoutsByIDResponse.</returns>
        public GetLayoutsByIDResponse GetLayoutsByID(string encryptedAuthToken, List<string> id)
        {
            GetLayoutsByIDRequest request = new GetLayoutsByIDRequest(encryptedAuthToken, id);
            return this._rabbitHandler.DoRequest<GetLayoutsByIDRequest, GetLayoutsByIDResponse>(request);
        }

        /// <summary>
        /// Gets the layouts by id async.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The id.</param>
        /// <returns>Async Task containing populated GetLayoutsByIDResponse object</returns>
        public Task<GetLayoutsByIDResponse> GetLayoutsByIDAsync(string encryptedAuthToken, String id)
        {
            // A null id yields a list holding one null.
            List<String> ids = new List<string>();
            ids.Add(id);
            GetLayoutsByIDRequest request = new GetLayoutsByIDRequest(encryptedAuthToken, ids);
            return this._rabbitHandler.DoRequestAsync<GetLayoutsByIDRequest, GetLayoutsByIDResponse>(request);
        }

        /// <summary>
        /// Gets the layouts by id.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="id">The id.</param>
        /// <returns>GetLayoutsByIDResponse.</returns>
        public GetLayoutsByIDResponse GetLayoutsByID(string encryptedAuthToken, string id)
        {
            // Blocks until GetLayoutsByIDAsync completes.
            return AsyncHelper.RunSync(() => this.GetLayoutsByIDAsync(encryptedAuthToken, id));
        }

        /// <summary>
        /// Gets the layouts by indices async.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="indexList">A list of indices to build</param>
        /// <returns>A GetLayoutsByIndicesResponse object</returns>
        public Task<GetLayoutsByIndicesResponse> GetLayoutsByIndicesAsync(string encryptedAuthToken, List<uint> indexList)
        {
            GetLayoutsByIndicesRequest request = new GetLayoutsByIndicesRequest(encryptedAuthToken, indexList);
            return this._rabbitHandler.DoRequestAsync<GetLayoutsByIndicesRequest, GetLayoutsByIndicesResponse>(request);
        }


        /// <summary>
        /// If a specific list of target group types is provided, will generate a layout list
        /// from the available index values.
        /// If an empty list is provided, a full list of available indices will be built and 
        /// returned.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="indexList">A list of indices to build</param>
        /// <returns>LayoutListResposne or NULL</returns>
        public GetLayoutsByIndicesResponse GetLayoutsByIndices(string encryptedAuthToken, List<uint> indexList)
        {
            // Blocks until the async request completes.
            return AsyncHelper.RunSync(() => this.GetLayoutsByIndicesAsync(encryptedAuthToken, indexList));
        }

        /// <summary>
        /// Sends all layouts.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public bool SendAllLayouts(GetAllLayoutsResponse response)
        {
            // Empty replyTo and empty correlation ID, as in SendAllDevices.
            return this.SendAllLayoutsToRequest(response, string.Empty, string.Empty);
        }

        /// <summary>
        /// Sends all layouts to request.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendAllLayoutsToRequest(GetAllLayoutsResponse response, string replyTo, string correlationID)
        {
            this._rabbitHandler.SendResponse<GetAllLayoutsResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Gets all layouts.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>GetAllLayoutsResponse object</returns>
        public GetAllLayoutsResponse GetAllLayouts(string encryptedAuthToken)
        {
            GetAllLayoutsRequest request = new GetAllLayoutsRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<GetAllLayoutsRequest, GetAllLayoutsResponse>(request);
        }

        #endregion
        #endregion

        #region Users
        /// <summary>
        /// Sends the new User fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserAddedFanout(UserAdded response)
        {
            this._rabbitHandler.FanoutMessage<UserAdded>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends the user deleted fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserDeletedFanout(UserDeleted response)
        {
            this._rabbitHandler.FanoutMessage<UserDeleted>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends the user updated fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserUpdatedFanout(UserUpdated response)
        {
            this._rabbitHandler.FanoutMessage<UserUpdated>(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends the user login fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserLoginFanout(UserLogin response)
        {
            // The generic type is inferred as UserLogin, and enums are written as names.
            this._rabbitHandler.FanoutMessage(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Sends the user lockout fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserLockoutFanout(UserLockout response)
        {
            this._rabbitHandler.FanoutMessage(response, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }

        /// <summary>
        /// Creates the user.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="user">The user.</param>
        /// <param name="plainTextPassword">The password.</param>
        public CreateUserResponse CreateUser(string encryptedAuthToken, UserObject user, string plainTextPassword)
        {
            // The password is passed into the request as given.
            CreateUserRequest request = new CreateUserRequest(encryptedAuthToken, user, plainTextPassword);
            return this._rabbitHandler.DoRequest<CreateUserRequest, CreateUserResponse>(request);
        }

        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>A response that contains a collection of all the users in this CMS.</returns>
        public GetAllUsersResponse GetAllUsers(string encryptedAuthToken)
        {
            GetAllUsersRequest request = new GetAllUsersRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<GetAllUsersRequest, GetAllUsersResponse>(request);
        }

        /// <summary>
        /// Gets the users by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="ids">The ids.</param>
        /// <returns>GetUsersByIDResponse.</returns>
        public GetUsersByIDResponse GetUsersByID(string encryptedAuthToken, List<string> ids)
        {
            GetUsersByIDRequest request = new GetUsersByIDRequest(encryptedAuthToken, ids);
            return this._rabbitHandler.DoRequest<GetUsersByIDRequest, GetUsersByIDResponse>(request);
        }

        /// <summary>
        /// Gets the users by user identifier.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="ids">The ids.</param>
        /// <returns>GetUsersByUserIDResponse.</returns>
        public GetUsersByUserIDResponse GetUsersByUserID(string encryptedAuthToken, List<string> ids)
        {
            GetUsersByUserIDRequest request = new GetUsersByUserIDRequest(encryptedAuthToken, ids);
            return this._rabbitHandler.DoRequest<GetUsersByUserIDRequest, GetUsersByUserIDResponse>(request);
        }

        /// <summary>
        /// Deletes the users by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="ids">The ids.</param>
        /// <returns>DeleteUsersByIDResponse.</returns>
        public DeleteUsersByIDResponse DeleteUsersByID(string encryptedAuthToken, List<string> ids)
        {
            DeleteUsersByIDRequest request = new DeleteUsersByIDRequest(encryptedAuthToken, ids);
            return this._rabbitHandler.DoRequest<DeleteUsersByIDRequest, DeleteUsersByIDResponse>(request);
        }

        /// <summary>
        /// Updates the user.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="user">The user.</param>
        /// <returns>UpdateUserResponse.</returns>
        public UpdateUserResponse UpdateUser(string encryptedAuthToken, UserObject user)
        {
            UpdateUserRequest request = new UpdateUserRequest(encryptedAuthToken, user);
            return this._rabbitHandler.DoRequest<UpdateUserRequest, UpdateUserResponse>(request);
        }

        /// <summary>
        /// Validates the user.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="plainTextPassword">The password.</param>
        /// <returns>ValidateUserResponse.</returns>
        public ValidateUserResponse ValidateUser(string userID, string plainTextPassword)
        {
            // No auth token is sent with this request; it carries only the user id and the
            // password.
            ValidateUserRequest request = new ValidateUserRequest(userID, plainTextPassword);
            return this._rabbitHandler.DoRequest<ValidateUserRequest, ValidateUserResponse>(request);
        }

        /// <summary>
        /// Validates the questions.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="questions">The questions.</param>
        /// <returns>ValidateQuestionsResponse.</returns>
        public ValidateQuestionsResponse ValidateQuestions(string userID, List<UserObject.PasswordRecovery> questions)
        {
            // Like ValidateUser, this sends no auth token.
            ValidateQuestionsRequest request = new ValidateQuestionsRequest(userID, questions);
            return this._rabbitHandler.DoRequest<ValidateQuestionsRequest, ValidateQuestionsResponse>(request);
        }

        /// <summary>
        /// Changes the user password for the calling user.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="oldPlainTextPassword">The old plain text password.</param>
        /// <param name="newPlainTextPassword">The new plain text password.</param>
        /// <returns>A Response</returns>
        public ChangeUserPasswordResponse ChangeUserPassword(string encryptedAuthToken, string oldPlainTextPassword, string newPlainTextPassword)
        {
            // The id is left empty. This is what separates this request from the admin variant,
            // which fills the id and leaves the old password empty.
            string id = string.Empty;
            ChangeUserPasswordRequest request = new ChangeUserPasswordRequest(encryptedAuthToken, oldPlainTextPassword, newPlainTextPassword, id);
            return this._rabbitHandler.DoRequest<ChangeUserPasswordRequest, ChangeUserPasswordResponse>(request);
        }

        /// <summary>
        /// Changes the user password for when the user has been elevated to admin.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="newPlainTextPassword">The new plain text password.</param>
        /// <param name="userid">The userid.</param>
        /// <returns>A Response</returns>
        public ChangeUserPasswordResponse ChangeUserPasswordAdmin(string encryptedAuthToken, string newPlainTextPassword, string userid)
        {
            // The old password is left empty and the target userid is filled, the reverse of
            // ChangeUserPassword.
            string oldPassword = string.Empty;
            ChangeUserPasswordRequest request = new ChangeUserPasswordRequest(encryptedAuthToken, oldPassword, newPlainTextPassword, userid);
            return this._rabbitHandler.DoRequest<ChangeUserPasswordRequest, ChangeUserPasswordResponse>(request);
        }

        /// <summary>
        /// Requests the has access to.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="deviceIDs">The device i ds.</param>
        /// <returns>A Response</returns>
        public HasAccessToResponse HasAccessTo(string encryptedAuthToken, List<string> deviceIDs)
        {
            HasAccessToRequest request = new HasAccessToRequest(encryptedAuthToken, deviceIDs);
            return this._rabbitHandler.DoRequest<HasAccessToRequest, HasAccessToResponse>(request);
        }

        /// <summary>
        /// Determines whether the specified userID is admin.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>Returns an IsAdminResponse</returns>
        public IsAdminResponse IsAdmin(string encryptedAuthToken)
        {
            IsAdminRequest request = new IsAdminRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<IsAdminRequest, IsAdminResponse>(request);
        }

        /// <summary>
        /// Resets the service account.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns>ResetServiceAccountResponse</returns>
        public ResetServiceAccountResponse ResetServiceAccount(string encryptedAuthToken)
        {
            ResetServiceAccountRequest request = new ResetServiceAccountRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<ResetServiceAccountRequest, ResetServiceAccountResponse>(request);
        }

        /// <summary>
        /// Sets the answers to the security questions for the calling user if there 
        /// are no existing answers. Otherwise it sets the *new* answers for said user.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="questions">The questions and answers.</param>
        /// <returns>Setanswersresponse</returns>
        public SetUserAnswersResponse SetUserAnswers(string encryptedAuthToken, List<UserObject.PasswordRecovery> questions)
        {
            SetUserAnswersRequest request = new SetUserAnswersRequest(encryptedAuthToken, questions);
            return this._rabbitHandler.DoRequest<SetUserAnswersRequest, SetUserAnswersResponse>(request);
        }

        /// <summary>
        /// Sends the user request response.
        /// </summary>
        /// <typeparam name="OutResponse">The type of the ut response.</typeparam>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendUserRequestResponse<OutResponse>(OutResponse response, string replyTo, string correlationID)
        {
            // Generic reply sender for any user response type. Enums are written as names.
            this._rabbitHandler.SendResponse<OutResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }
        #endregion

        #region UserGroups
        /// <summary>
        /// Sends the new User group fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserGroupAddedFanout(UserGroupAdded response)
        {
            this._rabbitHandler.FanoutMessage<UserGroupAdded>(response, new Newtonsoft.Json.Converters.StringEnumConverter());

            return true;
        }
        /// <summary>
        /// Sends the user group deleted fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserGroupDeletedFanout(UserGroupDeleted response)
        {
            this._rabbitHandler.FanoutMessage<UserGroupDeleted>(response, new Newtonsoft.Json.Converters.StringEnumConverter());

            return true;
        }
        /// <summary>
        /// Sends the user group updated fanout response.
        /// </summary>
        /// <param name="response">The response.</param>
        public bool SendUserGroupUpdatedFanout(UserGroupUpdated response)
        {
            this._rabbitHandler.FanoutMessage<UserGroupUpdated>(response, new Newtonsoft.Json.Converters.StringEnumConverter());

            return true;
        }

        /// <summary>
        /// Creates the user group.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="userGroup">The user group.</param>
        public CreateUserGroupResponse CreateUserGroup(string encryptedAuthToken, UserGroupObject userGroup)
        {
            CreateUserGroupRequest request = new CreateUserGroupRequest(encryptedAuthToken, userGroup);
            return this._rabbitHandler.DoRequest<CreateUserGroupRequest, CreateUserGroupResponse>(request);
        }

        /// <summary>
        /// Gets all user groups.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <returns> response that contains a collection of all the user groups in this CMS.</returns>
        public GetAllUserGroupsResponse GetAllUserGroups(string encryptedAuthToken)
        {
            GetAllUserGroupsRequest request = new GetAllUserGroupsRequest(encryptedAuthToken);
            return this._rabbitHandler.DoRequest<GetAllUserGroupsRequest, GetAllUserGroupsResponse>(request);
        }

        /// <summary>
        /// Gets the user groups by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="ids">The ids.</param>
        /// <returns>GetUserGroupsByIDResponse.</returns>
        public GetUserGroupsByIDResponse GetUserGroupsByID(string encryptedAuthToken, List<string> ids)
        {
            GetUserGroupsByIDRequest request = new GetUserGroupsByIDRequest(encryptedAuthToken, ids);
            return this._rabbitHandler.DoRequest<GetUserGroupsByIDRequest, GetUserGroupsByIDResponse>(request);
        }

        /// <summary>
        /// Gets the user groups by name.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="names">The names.</param>
        /// <returns>GetUserGroupsByNameResponse.</returns>
        public GetUserGroupsByNameResponse GetUserGroupsByName(string encryptedAuthToken, List<string> names)
        {
            GetUserGroupsByNameRequest request = new GetUserGroupsByNameRequest(encryptedAuthToken, names);
            return this._rabbitHandler.DoRequest<GetUserGroupsByNameRequest, GetUserGroupsByNameResponse>(request);
        }

        /// <summary>
        /// Deletes the user groups by ID.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="ids">The ids.</param>
        /// <returns>G response containing a list of succesful deletions and a list of failed deletions.</returns>
        public DeleteUserGroupsByIDResponse DeleteUserGroupsByID(string encryptedAuthToken, List<string> ids)
        {
            DeleteUserGroupsByIDRequest request = new DeleteUserGroupsByIDRequest(encryptedAuthToken, ids);
            return this._rabbitHandler.DoRequest<DeleteUserGroupsByIDRequest, DeleteUserGroupsByIDResponse>(request);
        }

        /// <summary>
        /// Updates the user group.
        /// </summary>
        /// <param name="encryptedAuthToken"></param>
        /// <param name="userGroup">The user groups.</param>
        /// <returns>Response indicating success or failure.</returns>
        public UpdateUserGroupResponse UpdateUserGroup(string encryptedAuthToken, UserGroupObject userGroup)
        {
            UpdateUserGroupRequest request = new UpdateUserGroupRequest(encryptedAuthToken, userGroup);
            return this._rabbitHandler.DoRequest<UpdateUserGroupRequest, UpdateUserGroupResponse>(request);
        }

        /// <summary>
        /// Sends the user group request response.
        /// </summary>
        /// <typeparam name="OutResponse">The type of the ut response.</typeparam>
        /// <param name="response">The response.</param>
        /// <param name="replyTo">The reply to.</param>
        /// <param name="correlationID">The correlation ID.</param>
        /// <returns>True if successful.</returns>
        public bool SendUserGroupRequestResponse<OutResponse>(OutResponse response, string replyTo, string correlationID)
        {
            // Generic reply sender for any user-group response type. Enums are written as names.
            this._rabbitHandler.SendResponse<OutResponse>(response, replyTo, correlationID, new Newtonsoft.Json.Converters.StringEnumConverter());
            return true;
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
