using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Messages.Config.EventArgs;
using Echo.Messages.Config.EventArgs.Fanout;
using Echo.Messages.Config.EventArgs.Requests;
using Echo.Messages.Config.EventArgs.Responses;
using Echo.Messages.Config.Fanout;
using Echo.Messages.Config.Requests;
using Echo.Messages.Config.Responses;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Threading;

namespace Echo.ConfigurationRabbitMQ
{
    /// <summary>
    /// Encapsulates configuration messages using Rabbit MQ
    /// </summary>
    public class RabbitMQConfigurationListener : IDisposable
    {
        #region Messages
        /// <summary>
        /// Event triggered when a display array updated fanout message from the server is available
        /// </summary>
        public event EventHandler<DisplayArrayUpdatedArgs> OnDisplayArrayUpdatedEvent;

        /// <summary>
        /// Event triggered when a display array deleted fanout message from the server is available
        /// </summary>
        public event EventHandler<DisplayArrayDeletedArgs> OnDisplayArrayDeletedEvent;

        /// <summary>
        /// Event triggered when a display array added fanout message from the server is available
        /// </summary>
        public event EventHandler<DisplayArrayAddedArgs> OnDisplayArrayAddedEvent;

        /// <summary>
        /// Event triggered when a icron updated request message from the server is available.
        /// </summary>
        public event EventHandler<UpdateIcronRequestArgs> OnUpdateIcronRequestEvent;

        /// <summary>
        /// Event triggered when a update display array request message from the server is available.
        /// </summary>
        public event EventHandler<UpdateDisplayArrayRequestArgs> OnUpdateDisplayArrayRequestEvent;

        /// <summary>
        /// Event triggered when a update display array response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnUpdateDisplayArrayResponseEvent;

        /// <summary>
        /// Event triggered when a get display arrays by id response message from the server is available.
        /// </summary>
        public event EventHandler<GetDisplayArraysByIDResponseArgs> OnGetDisplayArraysByIDResponseEvent;

        /// <summary>
        /// Event triggered when a get display array by id request message from the server is available.
        /// </summary>
        public event EventHandler<GetDisplayArraysByIDRequestArgs> OnGetDisplayArraysByIDRequestEvent;

        /// <summary>
        /// Event triggered when a delete display arrays response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnDeleteDisplayArraysByIDResponseEvent;

        /// <summary>
        /// Event triggered when a delete display arrays request message from the server is available.
        /// </summary>
        public event EventHandler<DeleteDisplayArraysByIDRequestArgs> OnDeleteDisplayArraysByIDRequestEvent;

        /// <summary>
        /// Event triggered when a set factory edid response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnSetFactoryEDIDResponseEvent;

        /// <summary>
        /// Event triggered when a set factory edid request message from the server is available.
        /// </summary>
        public event EventHandler<SetFactoryEDIDRequestArgs> OnSetFactoryEDIDRequestEvent;

        /// <summary>
        /// Event triggered when a get factory edid list response message from the server is available.
        /// </summary>
        public event EventHandler<GetFactoryEDIDListResponseArgs> OnGetFactoryEDIDListResponseEvent;

        /// <summary>
        /// Event triggered when a get factory edid list request message from the server is available.
        /// </summary>
        public event EventHandler<RequestArgs> OnGetFactoryEDIDListRequestEvent;

        /// <summary>
        /// Event triggered when a create device response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnCreateDeviceResponseEvent;

        /// <summary>
        /// Event triggered when a create display array response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnCreateDisplayArrayResponseEvent;

        /// <summary>
        /// Event triggered when a device connected request message from the server is available.
        /// </summary>
        public event EventHandler<DeviceConnectedRequestArgs> OnDeviceConnectedRequestEvent;

        /// <summary>
        /// Event triggered when a all display arrays request message from the server is available.
        /// </summary>
        public event EventHandler<RequestArgs> OnGetAllDisplayArraysRequestEvent;

        /// <summary>
        /// Event triggered when a create display array request message from the server is available
        /// </summary>
        public event EventHandler<CreateDisplayArrayRequestArgs> OnCreateDisplayArrayRequestEvent;

        /// <summary>
        /// Event to fire when the get all display arrays response is available
        /// </summary>
        public event EventHandler<GetAllDisplayArraysResponseArgs> OnGetAllDisplayArraysResponseEvent;

        /// <summary>
        /// Event triggered when a layout deleted fanout message from the server is available
        /// </summary>
        public event EventHandler<LayoutDeletedArgs> OnLayoutDeletedEvent;

        /// <summary>
        /// Event triggered when a layout updated fanout message from the server is available
        /// </summary>
        public event EventHandler<LayoutUpdatedArgs> OnLayoutUpdatedEvent;

        /// <summary>
        /// Event triggered when a layout added fanout message from the server is available
        /// </summary>
        public event EventHandler<LayoutAddedArgs> OnLayoutAddedEvent;

        /// <summary>
        /// Event triggered when a update layout request message from the server is available.
        /// </summary>
        public event EventHandler<UpdateLayoutRequestArgs> OnUpdateLayoutRequestEvent;

        /// <summary>
        /// Event triggered when a create layout request message from the server is available
        /// </summary>
        public event EventHandler<CreateLayoutRequestArgs> OnCreateLayoutRequestEvent;

        /// <summary>
        /// Event triggered when a get layout by id response response message from the server is available.
        /// </summary>
        public event EventHandler<GetLayoutsByIDResponseArgs> OnGetLayoutsByIDResponseEvent;

        /// <summary>
        /// Event triggered when a get layout by id request message from the server is available.
        /// </summary>
        public event EventHandler<GetLayoutsByIDRequestArgs> OnGetLayoutsByIDRequestEvent;

        /// <summary>
        /// Event triggered when a get layouts by index request message from the server is available.
        /// </summary>
        public event EventHandler<GetLayoutsByIndicesRequestArgs> OnGetLayoutsByIndicesRequestEvent;

        /// <summary>
        /// Event triggered when a get layouts by index response message from the server is available.
        /// </summary>
        public event EventHandler<GetLayoutsByIndicesResponseArgs> OnGetLayoutsByIndicesResponseEvent;

        /// <summary>
        /// Event triggered when a delete layout response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnDeleteLayoutsByIDResponseEvent;

        /// <summary>
        /// Event triggered when a delete layout request message from the server is available.
        /// </summary>
        public event EventHandler<DeleteLayoutsByIDRequestArgs> OnDeleteLayoutsByIDRequestEvent;

        /// <summary>
        /// Event triggered when a user added fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserAddedArgs> OnUserAddedEvent;

        /// <summary>
        /// Event triggered when a user deleted fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserDeletedArgs> OnUserDeletedEvent;

        /// <summary>
        /// Event triggered when a user updated fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserUpdatedArgs> OnUserUpdatedEvent;

        /// <summary>
        /// Event triggered when a create layout response message from the server is available
        /// </summary>
        public event EventHandler<bool> OnCreateLayoutResponseEvent;

        /// <summary>
        /// Event triggered when a update layout response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnUpdateLayoutResponseEvent;

        /// <summary>
        /// Event triggered when a get all layouts request message from the server is available.
        /// </summary>
        public event EventHandler<RequestArgs> OnGetAllLayoutsRequestEvent;

        /// <summary>
        /// Event to fire when the Get all layouts response is available
        /// </summary>
        public event EventHandler<GetAllLayoutsResponseArgs> OnGetAllLayoutsResponseEvent;

        /// <summary>
        /// Event triggered when a device deleted fanout message from the server is available
        /// </summary>
        public event EventHandler<DeviceDeletedArgs> OnDeviceDeletedEvent;

        /// <summary>
        /// Event triggered when a device updated fanout message from the server is available
        /// </summary>
        public event EventHandler<DeviceUpdatedArgs> OnDeviceUpdatedEvent;

        /// <summary>
        /// Event triggered when a device added fanout message from the server is available
        /// </summary>
        public event EventHandler<DeviceAddedArgs> OnDeviceAddedEvent;

        /// <summary>
        /// Event triggered when an update response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnUpdateDeviceResponseEvent;

        /// <summary>
        /// Event triggered when an update icron response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnUpdateIcronResponseEvent;

        /// <summary>
        /// Event triggered for a update device request message is available.
        /// </summary>
        public event EventHandler<UpdateDeviceRequestArgs> OnUpdateDeviceRequestEvent;

        /// <summary>
        /// Event triggered for a create automatic backup request message is available.
        /// </summary>
        public event EventHandler<CreateAutomaticBackupRequestArgs> OnCreateAutomaticBackupRequestEvent;

        /// <summary>
        /// Event triggered for a create user request message is available.
        /// </summary>
        public event EventHandler<CreateUserRequestArgs> OnCreateUserRequestEvent;

        /// <summary>
        /// Event triggered for a create user response message is available.
        /// </summary>
        public event EventHandler<bool> OnCreateUserResponseEvent;

        /// <summary>
        /// Event triggered for a update user response message is available.
        /// </summary>
        public event EventHandler<bool> OnUpdateUserResponseEvent;

        /// <summary>
        /// Event triggered for a get all users response message is available.
        /// </summary>
        public event EventHandler<GetAllUsersResponseArgs> OnGetAllUsersResponseEvent;

        /// <summary>
        /// Event triggered when a get all users request message from the server is available.
        /// </summary>
        public event EventHandler<GetAllUsersRequestArgs> OnGetAllUsersRequestEvent;

        /// <summary>
        /// Event triggered for a get users by ids response message is available.
        /// </summary>
        public event EventHandler<GetUsersByIDResponseArgs> OnGetUsersByIDResponseEvent;

        /// <summary>
        /// Event triggered when a get users by id request message from the server is available.
        /// </summary>
        public event EventHandler<GetUsersByIDRequestArgs> OnGetUsersByIDRequestEvent;

        /// <summary>
        /// Event triggered for a get users by userids response message is available.
        /// </summary>
        public event EventHandler<GetUsersByUserIDResponseArgs> OnGetUsersByUserIDResponseEvent;

        /// <summary>
        /// Event triggered when a get users request message from the server is available.
        /// </summary>
        public event EventHandler<GetUsersByUserIDRequestArgs> OnGetUsersByUserIDRequestEvent;

        /// <summary>
        /// Event triggered for a delete users response message is available.
        /// </summary>
        public event EventHandler<bool> OnDeleteUsersByIDResponseEvent;

        /// <summary>
        /// Event triggered when a delete users request message from the server is available.
        /// </summary>
        public event EventHandler<DeleteUsersByIDRequestArgs> OnDeleteUsersByIDRequestEvent;

        /// <summary>
        /// Event triggered when the update user method has been requested
        /// </summary>
        public event EventHandler<UpdateUserRequestArgs> OnUpdateUserRequestEvent;

        /// <summary>
        /// Event triggered when a validate user response message from the server is available.
        /// </summary>
        public event EventHandler<ValidateUserResponseArgs> OnValidateUserResponseEvent;

        /// <summary>
        /// Event triggered when a validate user request message from the server is available.
        /// </summary>
        public event EventHandler<ValidateUserRequestArgs> OnValidateUserRequestEvent;

        /// <summary>
        /// Event triggered when a change user password response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnChangeUserPasswordResponseEvent;

        /// <summary>
        /// Event triggered when a change user password request message from the server is available.
        /// </summary>
        public event EventHandler<ChangeUserPasswordRequestArgs> OnChangeUserPasswordRequestEvent;

        /// <summary>
        /// Event triggered when a validate questions response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnValidateQuestionsResponseEvent;

        /// <summary>
        /// Event triggered when a validate questions request message from the server is available.
        /// </summary>
        public event EventHandler<ValidateQuestionsRequestArgs> OnValidateQuestionsRequestEvent;

        /// <summary>
        /// Event triggered when a set user answers response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnSetUserAnswersResponseEvent;

        /// <summary>
        /// Event triggered when a set user answers request message from the server is available.
        /// </summary>
        public event EventHandler<SetUserAnswersRequestArgs> OnSetUserAnswersRequestEvent;

        /// <summary>
        /// Event triggered for a has access to response message is available.
        /// </summary>
        public event EventHandler<HasAccessToResponseArgs> OnHasAccessToResponseEvent;

        /// <summary>
        /// Event triggered when a has access to request message from the server is available.
        /// </summary>
        public event EventHandler<HasAccessToRequestArgs> OnHasAccessToRequestEvent;

        /// <summary>
        /// Event triggered for a is admin response message is available.
        /// </summary>
        public event EventHandler<IsAdminResponseArgs> OnIsAdminResponseEvent;

        /// <summary>
        /// Event triggered when a is admin request message from the server is available.
        /// </summary>
        public event EventHandler<IsAdminRequestArgs> OnIsAdminRequestEvent;

        /// <summary>
        /// Event triggered for a create user group request message is available.
        /// </summary>
        public event EventHandler<CreateUserGroupRequestArgs> OnCreateUserGroupRequestEvent;

        /// <summary>
        /// Event triggered for a create user group response message is available.
        /// </summary>
        public event EventHandler<bool> OnCreateUserGroupResponseEvent;

        /// <summary>
        /// Event triggered for a update user group response message is available.
        /// </summary>
        public event EventHandler<bool> OnUpdateUserGroupResponseEvent;

        /// <summary>
        /// Event triggered for a get all user groups response message is available.
        /// </summary>
        public event EventHandler<GetAllUserGroupsResponseArgs> OnGetAllUserGroupsResponseEvent;

        /// <summary>
        /// Event triggered when a get all user groups request message from the server is available.
        /// </summary>
        public event EventHandler<GetAllUserGroupsRequestArgs> OnGetAllUserGroupsRequestEvent;

        /// <summary>
        /// Event triggered for a get user groups by ids response message is available.
        /// </summary>
        public event EventHandler<GetUserGroupsByIDResponseArgs> OnGetUserGroupsByIDResponseEvent;

        /// <summary>
        /// Event triggered when a get user groups by id request message from the server is available.
        /// </summary>
        public event EventHandler<GetUserGroupsByIDRequestArgs> OnGetUserGroupsByIDRequestEvent;

        /// <summary>
        /// Event triggered when a get user groups by name request message from the server is available.
        /// </summary>
        public event EventHandler<GetUserGroupsByNameRequestArgs> OnGetUserGroupsByNameRequestEvent;

        /// <summary>
        /// Event triggered for a delete user groups response message is available.
        /// </summary>
        public event EventHandler<bool> OnDeleteUserGroupsByIDResponseEvent;

        /// <summary>
        /// Event triggered when a delete user groups request message from the server is available.
        /// </summary>
        public event EventHandler<DeleteUserGroupsByIDRequestArgs> OnDeleteUserGroupsByIDRequestEvent;

        /// <summary>
        /// Event triggered when the update user group method has been requested
        /// </summary>
        public event EventHandler<UpdateUserGroupRequestArgs> OnUpdateUserGroupRequestEvent;

        /// <summary>
        /// Event triggered when a user group added fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserGroupAddedArgs> OnUserGroupAddedEvent;

        /// <summary>
        /// Event triggered when a user group deleted fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserGroupDeletedArgs> OnUserGroupDeletedEvent;

        /// <summary>
        /// Event triggered when a user group updated fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserGroupUpdatedArgs> OnUserGroupUpdatedEvent;

        /// <summary>
        /// Event triggered when a user login fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserLoginArgs> OnUserLoginEvent;

        /// <summary>
        /// Event triggered when a user lockout fanout message from the server is available.
        /// </summary>
        public event EventHandler<UserLockoutArgs> OnUserLockoutEvent;

        /// <summary>
        /// Event triggered when a get system firmware request is received.
        /// </summary>
        public event EventHandler<GetSystemFirmwareRequestArgs> GetSystemFirmwareEvent;

        /// <summary>
        /// Event triggered when a prepare system firmware request is received.
        /// </summary>
        public event EventHandler<PrepareSystemFirmwareRequestArgs> PrepareSystemFirmwareEvent;

        /// <summary>
        /// Event triggered when a reset service account request is received.
        /// </summary>
        public event EventHandler<ResetServiceAccountRequestArgs> OnResetServiceAccountReqeuestEvent;

        /// <summary>
        /// Event triggered when a folder get all request is received.
        /// </summary>
        public event EventHandler<FolderGetAllRequestArgs> FolderGetAllEvent;

        /// <summary>
        /// Event triggered when a folder add request is received.
        /// </summary>
        public event EventHandler<FolderAddRequestArgs> FolderAddEvent;

        /// <summary>
        /// Event triggered when a folder delete request is received.
        /// </summary>
        public event EventHandler<FolderDeleteRequestArgs> FolderDeleteEvent;

        /// <summary>
        /// Event triggered when a folder update request is received.
        /// </summary>
        public event EventHandler<FolderUpdateRequestArgs> FolderUpdateEvent;

        /// <summary>
        /// Event triggered when a folder added fanout is received.
        /// </summary>
        public event EventHandler<FolderAddedArgs> FolderAddedEvent;

        /// <summary>
        /// Event triggered when a folder deleted fanout is received.
        /// </summary>
        public event EventHandler<FolderDeletedArgs> FolderDeletedEvent;

        /// <summary>
        /// Event triggered when a folder updated fanout is received.
        /// </summary>
        public event EventHandler<FolderUpdatedArgs> FolderUpdatedEvent;

        /// <summary>
        /// Event triggered when a set device folder request is received.
        /// </summary>
        public event EventHandler<SetDeviceFolderRequestArgs> SetDeviceFolderEvent;

        /// <summary>
        /// Event triggered when a set device order request is received.
        /// </summary>
        public event EventHandler<SetDeviceOrderRequestArgs> SetDeviceOrderEvent;

        /// <summary>
        /// Event triggered when a set layout folder request is received.
        /// </summary>
        public event EventHandler<SetLayoutFolderRequestArgs> SetLayoutFolderEvent;

        /// <summary>
        /// Event triggered when a set layout order request is received.
        /// </summary>
        public event EventHandler<SetLayoutOrderRequestArgs> SetLayoutOrderEvent;

        /// <summary>
        /// Event triggered when a layout folder set fanout is received.
        /// </summary>
        public event EventHandler<Messages.Config.EventArgs.Fanout.LayoutFolderSetArgs> LayoutFolderSetEvent;

        /// <summary>
        /// Event triggered when a layout order set fanout is received.
        /// </summary>
        public event EventHandler<Messages.Config.EventArgs.Fanout.LayoutOrderSetArgs> LayoutOrderSetEvent;

        /// <summary>
        /// Event triggered when a Transmitter folder set fanout is received.
        /// </summary>
        public event EventHandler<TransmitterFolderSetArgs> TransmitterFolderSetEvent;

        /// <summary>
        /// Event triggered when a Transmitter order set fanout is received.
        /// </summary>
        public event EventHandler<TransmitterOrderSetArgs> TransmitterOrderSetEvent;

        /// <summary>
        /// Event triggered when a sort entity request is received.
        /// </summary>
        public event EventHandler<SortEntityRequestArgs> SortEntityEvent;

        /// <summary>
        /// Event triggered when we receive a get devices by id request
        /// </summary>
        public event EventHandler<GetDevicesByIDRequestArgs> OnGetDevicesByIDRequestEvent;

        /// <summary>
        /// Event triggered when we receive a get devices by id response
        /// </summary>
        public event EventHandler<GetDevicesByIDResponseArgs> OnGetDevicesByIDResponseEvent;

        /// <summary>
        /// Event triggered when we receive a get devices by index request
        /// </summary>
        public event EventHandler<GetDevicesByIndicesRequestArgs> OnGetDevicesByIndicesRequestEvent;

        /// <summary>
        /// Event triggered when we receive a get devices by index response
        /// </summary>
        public event EventHandler<GetDevicesByIndicesResponseArgs> OnGetDevicesByIndicesResponseEvent;

        /// <summary>
        /// Event triggered when we receive a sync devices request
        /// </summary>
        public event EventHandler<SyncDevicesRequestArgs> OnSyncDevicesRequestEvent;

        /// <summary>
        /// Event triggered when a get connected devices response message from the server is available
        /// </summary>
        public event EventHandler<GetAllDevicesResponseArgs> OnGetConnectedDevicesResponseEvent;

        /// <summary>
        /// Event triggered when a get connected devices request message from the server is available
        /// </summary>
        public event EventHandler<RequestArgs> OnGetConnectedDevicesRequestEvent;

        /// <summary>
        /// Event to fire when the get all devices response is available
        /// </summary>
        public event EventHandler<GetAllDevicesResponseArgs> OnGetAllDevicesResponseEvent;

        /// <summary>
        /// Event triggered when a get all devices no license request message from the server is available
        /// </summary>
        public event EventHandler<RequestArgs> OnGetAllDevicesNoLicenseRequestEvent;

        /// <summary>
        /// Event triggered when a get all devices message from the server is available
        /// </summary>
        public event EventHandler<RequestArgs> OnGetAllDevicesRequestEvent;

        /// <summary>
        /// Event to fire when the get all devices no license response is available
        /// </summary>
        public event EventHandler<GetAllDevicesNoLicenseResponseArgs> OnGetAllDevicesNoLicenseResponseEvent;

        /// <summary>
        /// Event triggered when a delete device response message from the server is available.
        /// </summary>
        public event EventHandler<bool> OnDeleteDevicesByIDResponseEvent;

        /// <summary>
        /// Event triggered when a delete device request message from the server is available.
        /// </summary>
        public event EventHandler<DeleteDevicesByIDRequestArgs> OnDeleteDevicesByIDRequestEvent;

        /// <summary>
        /// Event triggered when a create device request message from the server is available
        /// </summary>
        public event EventHandler<CreateDeviceRequestArgs> OnCreateDeviceRequestEvent;

        /// <summary>
        /// Event triggered when a device total updated details fanout message from the server is available
        /// </summary>
        public event EventHandler<DeviceTotalUpdatedDetailsArgs> OnDeviceTotalUpdateDetailsEvent;

        /// <summary>
        /// Event triggered when a Display Layout total updated details fanout message from the server is available
        /// </summary>
        public event EventHandler<DisplayArrayLayoutUpdatedWithDataArgs> OnDisplayArrayLayoutUpdatedWithDataEvent;

        /// <summary>
        /// Event triggered when DisplayArrayLayout is updated with device and layout data for 1-to-1 update request
        /// </summary>
        public event EventHandler<SetLastLayoutOnDisplayArrayRequestArgs> OnSetLastLayoutOnDisplayArrayRequestEvent;

        /// <summary>
        /// Event triggered when the response has come back for setting a displayArray last layout
        /// </summary>
        public event EventHandler<bool> OnSetLastLayoutOnDisplayArrayResponseEvent;
        #endregion

        private RabbitHandler _rabbitHandler;
        private Timer _autoBackupTimer;
        private string _encryptedAuthToken;
        private bool _disposed;
        
        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tracer">Tracer for logging and timing methods</param>
        /// <param name="messageProcessor">Message Processor for RabbitMQ</param>
        /// <param name="messageSerializerDeserializer">IMessageSerializer deserializer</param>
        /// <param name="encryptedAuthToken">EncryptedAuthToken for service account</param>
        /// <param name="isAccessFacade">Used to differentiate between the facade and main service pools</param>
        public RabbitMQConfigurationListener(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer, string encryptedAuthToken, bool isAccessFacade)
        {
            // The handler is labelled with the runtime type name, so a derived class registers
            // under its own name rather than this class's name.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);
            _encryptedAuthToken = encryptedAuthToken;
            // Subscriptions are registered in the constructor, before any timer exists, so message
            // handlers can run as soon as construction finishes.
            SubscribeToRequests();

            if (!isAccessFacade)
            {
                // Only the main service pool schedules automatic backups; an access facade never
                // creates this timer. The first tick comes 10000 ms (10 s) after construction. A
                // period of Timeout.Infinite makes it a one-shot timer. The state argument is not
                // read by OnAutoBackupTimer.
                _autoBackupTimer = new Timer(OnAutoBackupTimer, _autoBackupTimer, 10000, Timeout.Infinite);
            }
        }

        private void OnAutoBackupTimer(object state)
        {
            // The backup request is sent first, then the next tick is scheduled. If DoRequest
            // throws, the Change call below is never reached and no further backups are scheduled.
            // This listener also subscribes to CreateAutomaticBackupRequest, so the same message
            // type can come back in through OnCreateAutomaticBackupRequest.
            _rabbitHandler.DoRequest(new CreateAutomaticBackupRequest());
            // The timer is re-armed as a one-shot on every tick, so each run works out a fresh
            // delay to the next 3 AM instead of relying on a fixed 24 h period. The cast to int is
            // safe because the delay never exceeds 86,400,000 ms, which is well below
            // int.MaxValue.
            _autoBackupTimer.Change((int)MillisecondsTo3AM(), Timeout.Infinite);
        }

        private double MillisecondsTo3AM()
        {
            var now = DateTime.Now;
            // 3 AM of today is built from local time (DateTime.Now). The result is negative once 3
            // AM has passed. Example: at 22:30, 3 AM was 19.5 h ago, giving -70,200,000 ms.
            var timeTo3AM = (new DateTime(now.Year, now.Month, now.Day, 3, 0, 0, 0) - now).TotalMilliseconds;
            
            // Only a strictly negative gap is pushed to tomorrow. A tick landing exactly on
            // 3:00:00.000 returns 0 and fires again at once.
            if(timeTo3AM < 0)
            {
                // 86400000 ms is one day. Continuing the example: -70,200,000 + 86,400,000 =
                // 16,200,000 ms, which is 4.5 h until 3 AM tomorrow.
                timeTo3AM += 86400000;
            }

            return timeTo3AM;
        }

        /// <summary>
        /// Allows async response from the server.
        /// </summary>
        /// <typeparam name="Response">Message to send to the server.</typeparam>
        /// <param name="response">Response to send back to the server.</param>
        /// <param name="replyTo">ID to which the server will respond.</param>
        /// <param name="correlationID">Encrypted authentication token.</param>
        public void SendResponse<Response>(Response response, string replyTo, string correlationID)
        {
            // replyTo and correlationID should be the values carried in the request args raised by
            // this listener. They come from the incoming transport envelope, not from the message
            // body.
            _rabbitHandler.SendResponse(response, replyTo, correlationID);
        }

        /// <summary>
        /// Subscribes to all of the RabbitMQ messages and assigns events to be triggerd on message receipt.
        /// </summary>
        private void SubscribeToRequests()
        {
            // Setup the requests from all the endpoints
            _rabbitHandler.Subscribe(typeof(CreateDeviceRequest).ToString(), OnCreateDeviceRequest);
            // Each subscription key is the full type name from ToString(). Renaming or moving a
            // message type changes its key, and senders must use the same type to match.
            _rabbitHandler.Subscribe(typeof(CreateLayoutRequest).ToString(), OnCreateLayoutRequest);
            _rabbitHandler.Subscribe(typeof(CreateDisplayArrayRequest).ToString(), OnCreateDisplayArrayRequest);
            _rabbitHandler.Subscribe(typeof(DeviceConnectedRequest).ToString(), OnDeviceConnectedRequest);
            _rabbitHandler.Subscribe(typeof(GetAllDisplayArraysRequest).ToString(), OnGetAllDisplayArraysRequest);
            _rabbitHandler.Subscribe(typeof(GetAllLayoutsRequest).ToString(), OnGetAllLayoutsRequest);
            _rabbitHandler.Subscribe(typeof(GetAllDevicesRequest).ToString(), OnGetAllDevicesRequest);
            _rabbitHandler.Subscribe(typeof(GetConnectedDevicesRequest).ToString(), OnGetConnectedDevicesRequest);
            _rabbitHandler.Subscribe(typeof(GetAllDevicesNoLicenseRequest).ToString(), OnGetAllDevicesNoLicenseRequest);
            _rabbitHandler.Subscribe(typeof(GetDevicesByIDRequest).ToString(), OnGetDevicesByIDRequest);
            _rabbitHandler.Subscribe(typeof(GetDevicesByIndicesRequest).ToString(), OnGetDevicesByIndicesRequest);
            _rabbitHandler.Subscribe(typeof(SyncDevicesRequest).ToString(), OnSyncDevicesRequest);
            _rabbitHandler.Subscribe(typeof(GetLayoutsByIDRequest).ToString(), OnGetLayoutsByIDRequest);
            _rabbitHandler.Subscribe(typeof(GetLayoutsByIndicesRequest).ToString(), OnGetLayoutsByIndicesRequest);
            _rabbitHandler.Subscribe(typeof(GetDisplayArraysByIDRequest).ToString(), OnGetDisplayArraysByIDRequest);
            _rabbitHandler.Subscribe(typeof(DeleteDevicesByIDRequest).ToString(), OnDeleteDevicesByIDRequest);
            _rabbitHandler.Subscribe(typeof(DeleteLayoutsByIDRequest).ToString(), OnDeleteLayoutsByIDRequest);
            // The message type names are singular while the handler names are plural. The
            // subscription key must match the message type exactly.
            _rabbitHandler.Subscribe(typeof(DeleteDisplayArrayByIDRequest).ToString(), OnDeleteDisplayArraysByIDRequest);
            _rabbitHandler.Subscribe(typeof(UpdateDisplayArrayRequest).ToString(), OnUpdateDisplayArrayRequest);
            _rabbitHandler.Subscribe(typeof(UpdateLayoutRequest).ToString(), OnUpdateLayoutRequest);
            _rabbitHandler.Subscribe(typeof(UpdateDeviceRequest).ToString(), OnUpdateDeviceRequest);
            _rabbitHandler.Subscribe(typeof(UpdateIcronRequest).ToString(), OnUpdateIcronRequest);
            _rabbitHandler.Subscribe(typeof(CreateAutomaticBackupRequest).ToString(), OnCreateAutomaticBackupRequest);
            _rabbitHandler.Subscribe(typeof(SetLastLayoutOnDisplayArrayRequest).ToString(), OnSetLastLayoutOnDisplayArrayRequest);

            // Setup the responses from all the endpoints
            _rabbitHandler.Subscribe(typeof(CreateLayoutResponse).ToString(), OnCreateLayoutResponse);
            _rabbitHandler.Subscribe(typeof(CreateDisplayArrayResponse).ToString(), OnCreateDisplayArrayResponse);
            _rabbitHandler.Subscribe(typeof(GetAllDisplayArraysResponse).ToString(), OnGetAllDisplayArraysResponse);
            _rabbitHandler.Subscribe(typeof(GetAllDevicesResponse).ToString(), OnGetAllDevicesResponse);
            _rabbitHandler.Subscribe(typeof(GetAllDevicesNoLicenseResponse).ToString(), OnGetAllDevicesNoLicenseResponse);
            _rabbitHandler.Subscribe(typeof(GetAllLayoutsResponse).ToString(), OnGetAllLayoutsResponse);
            _rabbitHandler.Subscribe(typeof(GetDevicesByIDResponse).ToString(), OnGetDevicesByIDResponse);
            _rabbitHandler.Subscribe(typeof(GetDevicesByIndicesResponse).ToString(), OnGetDevicesByIndicesResponse);
            _rabbitHandler.Subscribe(typeof(GetLayoutsByIDResponse).ToString(), OnGetLayoutsByIDResponse);
            _rabbitHandler.Subscribe(typeof(GetLayoutsByIndicesResponse).ToString(), OnGetLayoutsByIndicesResponse);
            // The key is GetDisplayArrayByIDResponse, the singular type, even though the handler
            // name is plural.
            _rabbitHandler.Subscribe(typeof(GetDisplayArrayByIDResponse).ToString(), OnGetDisplayArraysByIDResponse);
            _rabbitHandler.Subscribe(typeof(DeleteDevicesByIDResponse).ToString(), OnDeleteDevicesByIDResponse);
            _rabbitHandler.Subscribe(typeof(DeleteLayoutsByIDResponse).ToString(), OnDeleteLayoutsByIDResponse);
            _rabbitHandler.Subscribe(typeof(DeleteDisplayArrayByIDResponse).ToString(), OnDeleteDisplayArraysByIDResponse);
            _rabbitHandler.Subscribe(typeof(UpdateDisplayArrayResponse).ToString(), OnUpdateDisplayArrayResponse);
            _rabbitHandler.Subscribe(typeof(UpdateLayoutResponse).ToString(), OnUpdateLayoutResponse);
            _rabbitHandler.Subscribe(typeof(UpdateDeviceResponse).ToString(), OnUpdateDeviceResponse);
            _rabbitHandler.Subscribe(typeof(UpdateIcronResponse).ToString(), OnUpdateIcronResponse);
            _rabbitHandler.Subscribe(typeof(CreateDeviceResponse).ToString(), OnCreateDeviceResponse);
            _rabbitHandler.Subscribe(typeof(SetLastLayoutOnDisplayArrayResponse).ToString(), OnSetLastLayoutOnDisplayArrayResponse);

            // Setup the requests from all users endpoints
            _rabbitHandler.Subscribe(typeof(CreateUserRequest).ToString(), OnCreateUserRequest);
            _rabbitHandler.Subscribe(typeof(GetAllUsersRequest).ToString(), OnGetUsersRequest);
            _rabbitHandler.Subscribe(typeof(GetUsersByIDRequest).ToString(), OnGetUsersByIDRequest);
            _rabbitHandler.Subscribe(typeof(GetUsersByUserIDRequest).ToString(), OnGetUsersByUserIDRequest);
            _rabbitHandler.Subscribe(typeof(DeleteUsersByIDRequest).ToString(), OnDeleteUsersByIDRequest);
            _rabbitHandler.Subscribe(typeof(UpdateUserRequest).ToString(), OnUpdateUserRequest);
            _rabbitHandler.Subscribe(typeof(ValidateUserRequest).ToString(), OnValidateUserRequest);
            _rabbitHandler.Subscribe(typeof(ValidateQuestionsRequest).ToString(), OnValidateQuestionsRequest);
            _rabbitHandler.Subscribe(typeof(SetUserAnswersRequest).ToString(), OnSetUserAnswersRequest);
            _rabbitHandler.Subscribe(typeof(ChangeUserPasswordRequest).ToString(), OnChangeUserPasswordRequest);
            _rabbitHandler.Subscribe(typeof(IsAdminRequest).ToString(), OnIsAdminRequest);
            _rabbitHandler.Subscribe(typeof(HasAccessToRequest).ToString(), OnHasAccessToRequest);
            _rabbitHandler.Subscribe(typeof(ResetServiceAccountRequest).ToString(), OnResetServiceAccountRequest);
            _rabbitHandler.Subscribe(typeof(GetSystemFirmwareRequest).ToString(), OnGetSystemFirmwareRequest);
            _rabbitHandler.Subscribe(typeof(PrepareSystemFirmwareRequest).ToString(), OnPrepareSystemFirmwareRequest);

            // Setup the requests from all folder endpoints
            _rabbitHandler.Subscribe(typeof(FolderGetAllRequest).ToString(), OnFolderGetAllRequest);
            _rabbitHandler.Subscribe(typeof(FolderAddRequest).ToString(), OnFolderAddRequest);
            _rabbitHandler.Subscribe(typeof(FolderDeleteRequest).ToString(), OnFolderDeleteRequest);
            _rabbitHandler.Subscribe(typeof(FolderUpdateRequest).ToString(), OnFolderUpdateRequest);
            _rabbitHandler.Subscribe(typeof(SetDeviceFolderRequest).ToString(), OnSetDeviceFolderRequest);
            _rabbitHandler.Subscribe(typeof(SetDeviceOrderRequest).ToString(), OnSetDeviceOrderRequest);
            _rabbitHandler.Subscribe(typeof(SetLayoutFolderRequest).ToString(), OnSetLayoutFolderRequest);
            _rabbitHandler.Subscribe(typeof(SetLayoutOrderRequest).ToString(), OnSetLayoutOrderRequest);
            // The SortEntityRequest type is routed to OnSortLayoutRequest, which raises
            // SortEntityEvent.
            _rabbitHandler.Subscribe(typeof(SortEntityRequest).ToString(), OnSortLayoutRequest);

            // Setup the group requests from all user group endpoints
            _rabbitHandler.Subscribe(typeof(CreateUserGroupRequest).ToString(), OnCreateUserGroupRequest);
            _rabbitHandler.Subscribe(typeof(GetAllUserGroupsRequest).ToString(), OnGetUserGroupsRequest);
            _rabbitHandler.Subscribe(typeof(GetUserGroupsByIDRequest).ToString(), OnGetUserGroupsByIDRequest);
            _rabbitHandler.Subscribe(typeof(GetUserGroupsByNameRequest).ToString(), OnGetUserGroupsByNameRequest);
            _rabbitHandler.Subscribe(typeof(DeleteUserGroupsByIDRequest).ToString(), OnDeleteUserGroupsByIDRequest);
            _rabbitHandler.Subscribe(typeof(UpdateUserGroupRequest).ToString(), OnUpdateUserGroupRequest);

            // Setup all of the responses from all the user endpoints
            _rabbitHandler.Subscribe(typeof(CreateUserResponse).ToString(), OnCreateUserResponse);
            _rabbitHandler.Subscribe(typeof(GetAllUsersResponse).ToString(), OnGetUsersResponse);
            _rabbitHandler.Subscribe(typeof(GetUsersByIDResponse).ToString(), OnGetUsersByIDResponse);
            _rabbitHandler.Subscribe(typeof(GetUsersByUserIDResponse).ToString(), OnGetUsersByUserIDResponse);
            _rabbitHandler.Subscribe(typeof(DeleteUsersByIDResponse).ToString(), OnDeleteUsersByIDResponse);
            _rabbitHandler.Subscribe(typeof(UpdateUserResponse).ToString(), OnUpdateUserResponse);
            _rabbitHandler.Subscribe(typeof(ValidateUserResponse).ToString(), OnValidateUserResponse);
            _rabbitHandler.Subscribe(typeof(ValidateQuestionsResponse).ToString(), OnValidateQuestionsResponse);
            _rabbitHandler.Subscribe(typeof(SetUserAnswersResponse).ToString(), OnSetUserAnswersResponse);
            _rabbitHandler.Subscribe(typeof(ChangeUserPasswordResponse).ToString(), OnChangeUserPasswordResponse);
            _rabbitHandler.Subscribe(typeof(IsAdminResponse).ToString(), OnIsAdminResponse);
            _rabbitHandler.Subscribe(typeof(HasAccessToResponse).ToString(), OnHasAccessToResponse);

            // Setup all of the reponses from all user group endpoints
            _rabbitHandler.Subscribe(typeof(CreateUserGroupResponse).ToString(), OnCreateUserGroupResponse);
            _rabbitHandler.Subscribe(typeof(GetAllUserGroupsResponse).ToString(), OnGetUserGroupsResponse);
            _rabbitHandler.Subscribe(typeof(GetUserGroupsByIDResponse).ToString(), OnGetUserGroupsByIDResponse);
            _rabbitHandler.Subscribe(typeof(DeleteUserGroupsByIDResponse).ToString(), OnDeleteUserGroupsByIDResponse);
            _rabbitHandler.Subscribe(typeof(UpdateUserGroupResponse).ToString(), OnUpdateUserGroupResponse);

            // Setup all of the fanouts for the displayArray endpoints
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DisplayArrayAdded).ToString(), OnDisplayArrayAddedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DisplayArrayUpdated).ToString(), OnDisplayArrayUpdatedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DisplayArrayDeleted).ToString(), OnDisplayArrayDeletedFanout);

            // Setup all of the fanouts for the layout endpoints
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.LayoutAdded).ToString(), OnLayoutAddedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.LayoutUpdated).ToString(), OnLayoutUpdatedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.LayoutDeleted).ToString(), OnLayoutDeletedFanout);

            // Setup all of the fanouts for the user endpoints
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserAdded).ToString(), OnUserAddedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserUpdated).ToString(), OnUserUpdatedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserDeleted).ToString(), OnUserDeletedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserLogin).ToString(), OnUserLoginFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserLockout).ToString(), OnUserLockoutFanout);

            // Setup all of the fanouts for the user group endpoints
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserGroupAdded).ToString(), OnUserGroupAddedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserGroupUpdated).ToString(), OnUserGroupUpdatedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.UserGroupDeleted).ToString(), OnUserGroupDeletedFanout);

            // Setup all fanouts related to device endpoints
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DeviceAdded).ToString(), OnDeviceAddedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DeviceUpdated).ToString(), OnDeviceUpdatedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DeviceDeleted).ToString(), OnDeviceDeletedFanout);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DeviceTotalUpdatedDetails).ToString(), OnDeviceTotalUpdatedDetailsFanout);

            // Setup all folder-related fanaouts
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.FolderAdded).ToString(), OnFolderAdded);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.FolderDeleted).ToString(), OnFolderDeleted);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.FolderUpdated).ToString(), OnFolderUpdated);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.LayoutFolderSet).ToString(), OnLayoutFolderSet);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.LayoutOrderSet).ToString(), OnLayoutOrderSet);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.TransmitterFolderSet).ToString(), OnTransmitterFolderSet);
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.TransmitterOrderSet).ToString(), OnTransmitterOrderSet);

            // Setup all of the fanouts for DisplayArrayLayout endpoints
            _rabbitHandler.Subscribe(typeof(Messages.Config.Fanout.DisplayArrayLayoutUpdatedWithData).ToString(), OnDisplayArrayLayoutUpdatedFanoutWithData);

            // Setup all of the responses from the transmitter service endpoints
            _rabbitHandler.Subscribe(typeof(Messages.Responses.DeviceOrDeviceGroupInformationResponse).ToString(), OnDeviceOrDeviceGroupInformationResponse);
            _rabbitHandler.Subscribe(typeof(GetFactoryEDIDListRequest).ToString(), OnGetFactoryEDIDListRequest);
            _rabbitHandler.Subscribe(typeof(GetFactoryEDIDListResponse).ToString(), OnGetFactoryEDIDListResponse);
            _rabbitHandler.Subscribe(typeof(SetFactoryEDIDRequest).ToString(), OnSetFactoryEDIDRequest);
            _rabbitHandler.Subscribe(typeof(SetFactoryEDIDResponse).ToString(), OnSetFactoryEDIDResponse);
        }

        /// <summary>
        /// Send a update request to rabbit to from incoming request
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message</param>
        private void OnSetLastLayoutOnDisplayArrayRequest(TransportMessage obj)
        {
            // The auth token comes from the message body, while CorrelationID and ReplyTo come
            // from the transport envelope. Both must be copied so that a handler can answer
            // through SendResponse.
            SetLastLayoutOnDisplayArrayRequest setDisplayArrayLastLayoutRequest = _rabbitHandler.OnRequestResponse<SetLastLayoutOnDisplayArrayRequest>(obj);
            OnSetLastLayoutOnDisplayArrayRequestEvent?.Invoke(this, new SetLastLayoutOnDisplayArrayRequestArgs()
            {
                EncryptedAuthToken = setDisplayArrayLastLayoutRequest.EncryptedAuthToken,
                SetLastLayoutOnDisplayArrayRequest = setDisplayArrayLastLayoutRequest,
                CorrelationID = obj.CorrelationID,
                ReplyTo = obj.ReplyTo
            });
        }

        /// <summary>
        /// Send a request to rabbit to set the last layout on DisplayArray
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message</param>
        private void OnSetLastLayoutOnDisplayArrayResponse(TransportMessage obj)
        {
            SetLastLayoutOnDisplayArrayResponse setDisplayArrayLastLayoutResponse = _rabbitHandler.OnRequestResponse<SetLastLayoutOnDisplayArrayResponse>(obj);
            // Unlike most response handlers here, this one forwards the Success value from the
            // response body.
            OnSetLastLayoutOnDisplayArrayResponseEvent?.Invoke(this, setDisplayArrayLastLayoutResponse.Success);
        }

        /// <summary>
        /// Get triggered when we receive a "display array layout updated with data" fanout
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message</param>
        private void OnDisplayArrayLayoutUpdatedFanoutWithData(TransportMessage obj)
        {
            var displayArrayUpdated = _rabbitHandler.OnRequestResponse<DisplayArrayLayoutUpdatedWithData>(obj);
            OnDisplayArrayLayoutUpdatedWithDataEvent?.Invoke(this, new DisplayArrayLayoutUpdatedWithDataArgs()
                                                                      { DisplayArrayLayoutUpdatedWithData = displayArrayUpdated });
        }

        /// <summary>
        /// Do the fanout transform for the display array deleted rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDisplayArrayDeletedFanout(TransportMessage obj)
        {
            var displayArrayDeleted = _rabbitHandler.OnRequestResponse<DisplayArrayDeleted>(obj);
            OnDisplayArrayDeletedEvent?.Invoke(this, new DisplayArrayDeletedArgs() { Deleted = displayArrayDeleted });
        }

        /// <summary>
        /// Do the fanout transform for the display array updated rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDisplayArrayUpdatedFanout(TransportMessage obj)
        {
            var displayArrayUpdated = _rabbitHandler.OnRequestResponse<DisplayArrayUpdated>(obj);
            OnDisplayArrayUpdatedEvent?.Invoke(this, new DisplayArrayUpdatedArgs() { Updated = displayArrayUpdated });
        }

        /// <summary>
        /// Do the fanout transform for the display array added rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDisplayArrayAddedFanout(TransportMessage obj)
        {
            var displayArrayAdded = _rabbitHandler.OnRequestResponse<DisplayArrayAdded>(obj);
            OnDisplayArrayAddedEvent?.Invoke(this, new DisplayArrayAddedArgs() { Added = displayArrayAdded });
        }

        /// <summary>
        /// Do the transform for the update displayArray rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateDisplayArrayRequest(TransportMessage obj)
        {
            var updateDisplayArrayRequest = _rabbitHandler.OnRequestResponse<UpdateDisplayArrayRequest>(obj);
            OnUpdateDisplayArrayRequestEvent?.Invoke(this, new UpdateDisplayArrayRequestArgs() { EncryptedAuthToken = updateDisplayArrayRequest.EncryptedAuthToken, DisplayArray = updateDisplayArrayRequest.DisplayArray, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the update displayArray rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateDisplayArrayResponse(TransportMessage obj)
        {
            var updateDisplayArrayResponse = _rabbitHandler.OnRequestResponse<UpdateDisplayArrayResponse>(obj);
            // The event always carries true once a message of this type has been deserialized. The
            // response body is not inspected. The same applies to every other response handler
            // that passes true.
            OnUpdateDisplayArrayResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the get DisplayArrays rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetDisplayArraysByIDRequest(TransportMessage obj)
        {
            var getDisplayArraysByIDRequest = _rabbitHandler.OnRequestResponse<GetDisplayArraysByIDRequest>(obj);
            OnGetDisplayArraysByIDRequestEvent?.Invoke(this, new GetDisplayArraysByIDRequestArgs() { EncryptedAuthToken = getDisplayArraysByIDRequest.EncryptedAuthToken, ID = getDisplayArraysByIDRequest.ID, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get DisplayArrays rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetDisplayArraysByIDResponse(TransportMessage obj)
        {
            var getDisplayArraysByIDResponse = _rabbitHandler.OnRequestResponse<GetDisplayArrayByIDResponse>(obj);
            OnGetDisplayArraysByIDResponseEvent?.Invoke(this, new GetDisplayArraysByIDResponseArgs() { GetDisplayArraysByIDResponse = getDisplayArraysByIDResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete DisplayArray rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteDisplayArraysByIDRequest(TransportMessage obj)
        {
            var deleteDisplayArraysByIDRequest = _rabbitHandler.OnRequestResponse<DeleteDisplayArrayByIDRequest>(obj);
            OnDeleteDisplayArraysByIDRequestEvent?.Invoke(this, new DeleteDisplayArraysByIDRequestArgs() { EncryptedAuthToken = deleteDisplayArraysByIDRequest.EncryptedAuthToken, ID = deleteDisplayArraysByIDRequest.ID, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete DisplayArray rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteDisplayArraysByIDResponse(TransportMessage obj)
        {
            var deleteDisplayArraysByIDResponse = _rabbitHandler.OnRequestResponse<DeleteDisplayArrayByIDResponse>(obj);
            OnDeleteDisplayArraysByIDResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the create displayArray rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateDisplayArrayRequest(TransportMessage obj)
        {
            var createDisplayArrayRequest = _rabbitHandler.OnRequestResponse<CreateDisplayArrayRequest>(obj);
            OnCreateDisplayArrayRequestEvent?.Invoke(this, new CreateDisplayArrayRequestArgs() { EncryptedAuthToken = createDisplayArrayRequest.EncryptedAuthToken, CreateDisplayArrayRequest = createDisplayArrayRequest, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the create DisplayArray rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateDisplayArrayResponse(TransportMessage obj)
        {
            var createDisplayArrayResponse = _rabbitHandler.OnRequestResponse<CreateDisplayArrayResponse>(obj);
            OnCreateDisplayArrayResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the get all DisplayArrays rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllDisplayArraysRequest(TransportMessage obj)
        {
            var getAllDisplayArraysRequest = _rabbitHandler.OnRequestResponse<GetAllDisplayArraysRequest>(obj);
            OnGetAllDisplayArraysRequestEvent?.Invoke(this, new RequestArgs() { EncryptedAuthToken = getAllDisplayArraysRequest.EncryptedAuthToken, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get all DisplayArrays rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllDisplayArraysResponse(TransportMessage obj)
        {
            var getAllDisplayArraysResponse = _rabbitHandler.OnRequestResponse<GetAllDisplayArraysResponse>(obj);
            OnGetAllDisplayArraysResponseEvent?.Invoke(this, new GetAllDisplayArraysResponseArgs() { GetAllDisplayArraysReponse = getAllDisplayArraysResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the fanout transform for the Layout deleted rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnLayoutDeletedFanout(TransportMessage obj)
        {
            var layoutDeleted = _rabbitHandler.OnRequestResponse<LayoutDeleted>(obj);
            OnLayoutDeletedEvent?.Invoke(this, new LayoutDeletedArgs() { Deleted = layoutDeleted });
        }

        /// <summary>
        /// Do the fanout transform for the Layout updated rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnLayoutUpdatedFanout(TransportMessage obj)
        {
            var layoutUpdated = _rabbitHandler.OnRequestResponse<LayoutUpdated>(obj);
            OnLayoutUpdatedEvent?.Invoke(this, new LayoutUpdatedArgs() { Updated = layoutUpdated });
        }

        /// <summary>
        /// Do the fanout transform for the Layout added rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnLayoutAddedFanout(TransportMessage obj)
        {
            var layoutAdded = _rabbitHandler.OnRequestResponse<LayoutAdded>(obj);
            OnLayoutAddedEvent?.Invoke(this, new LayoutAddedArgs() { Added = layoutAdded });
        }

        /// <summary>
        /// Do the fanout transform for the LayoutFolderSet rabbit mq type. 
        /// </summary>
        /// <param name="tm">The RabbitMQ transport message.</param>
        private void OnLayoutFolderSet(TransportMessage tm)
        {
            var fanout = _rabbitHandler.OnRequestResponse<LayoutFolderSet>(tm);
            LayoutFolderSetEvent?.Invoke(this, new Messages.Config.EventArgs.Fanout.LayoutFolderSetArgs(fanout.LayoutIDList, fanout.FolderID));
        }

        /// <summary>
        /// Do the fanout transform for the LayoutOrderSet rabbit mq type. 
        /// </summary>
        /// <param name="tm">The RabbitMQ transport message.</param>
        private void OnLayoutOrderSet(TransportMessage tm)
        {
            var fanout = _rabbitHandler.OnRequestResponse<LayoutOrderSet>(tm);
            LayoutOrderSetEvent?.Invoke(this, new Messages.Config.EventArgs.Fanout.LayoutOrderSetArgs(fanout.Layouts));
        }

        /// <summary>
        /// Do the transform for the update layout rabbit mq type.
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateLayoutRequest(TransportMessage obj)
        {
            var updateLayoutRequest = _rabbitHandler.OnRequestResponse<UpdateLayoutRequest>(obj);
            OnUpdateLayoutRequestEvent?.Invoke(this, new UpdateLayoutRequestArgs() { EncryptedAuthToken = updateLayoutRequest.EncryptedAuthToken, Layout = updateLayoutRequest.Layout, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the update layout rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateLayoutResponse(TransportMessage obj)
        {
            var updateLayoutResponse = _rabbitHandler.OnRequestResponse<UpdateLayoutResponse>(obj);
            OnUpdateLayoutResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the create Layout rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateLayoutRequest(TransportMessage obj)
        {
            CreateLayoutRequest createLayoutRequest = _rabbitHandler.OnRequestResponse<CreateLayoutRequest>(obj);
            OnCreateLayoutRequestEvent?.Invoke(this, new CreateLayoutRequestArgs() { EncryptedAuthToken = createLayoutRequest.EncryptedAuthToken, CreateLayoutRequest = createLayoutRequest, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the create Layout rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateLayoutResponse(TransportMessage obj)
        {
            CreateLayoutResponse createLayoutResponse = _rabbitHandler.OnRequestResponse<CreateLayoutResponse>(obj);
            OnCreateLayoutResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the get Layout rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetLayoutsByIDRequest(TransportMessage obj)
        {
            var getLayoutsByIDRequest = _rabbitHandler.OnRequestResponse<GetLayoutsByIDRequest>(obj);
            OnGetLayoutsByIDRequestEvent?.Invoke(this, new GetLayoutsByIDRequestArgs() { EncryptedAuthToken = getLayoutsByIDRequest.EncryptedAuthToken, ID = getLayoutsByIDRequest.ID, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get layout by index rabbit mq type.
        /// </summary>
        /// <param name="obj">The raw Rabbit MQ response.</param>
        private void OnGetLayoutsByIndicesRequest(TransportMessage obj)
        {
            var layoutByIndexRequest = _rabbitHandler.OnRequestResponse<GetLayoutsByIndicesRequest>(obj);
            // This constructor takes ReplyTo before CorrelationID. Swapping them would route
            // replies to the wrong queue.
            OnGetLayoutsByIndicesRequestEvent?.Invoke(this, new GetLayoutsByIndicesRequestArgs(layoutByIndexRequest.IndexList, layoutByIndexRequest.EncryptedAuthToken, obj.ReplyTo, obj.CorrelationID));            
        }

        /// <summary>
        /// Do the transform for the get Layout rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetLayoutsByIDResponse(TransportMessage obj)
        {
            var getLayoutsByIDResponse = _rabbitHandler.OnRequestResponse<GetLayoutsByIDResponse>(obj);
            OnGetLayoutsByIDResponseEvent?.Invoke(this, new GetLayoutsByIDResponseArgs() { GetLayoutsByIDResponse = getLayoutsByIDResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get Layout rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetLayoutsByIndicesResponse(TransportMessage obj)
        {
            var layoutsByIndexResponse = _rabbitHandler.OnRequestResponse<GetLayoutsByIndicesResponse>(obj);
            OnGetLayoutsByIndicesResponseEvent?.Invoke(this, new GetLayoutsByIndicesResponseArgs() { GetLayoutByIndexResponse = layoutsByIndexResponse, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the delete Layout rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteLayoutsByIDRequest(TransportMessage obj)
        {
            var deleteLayoutsByIDRequest = _rabbitHandler.OnRequestResponse<DeleteLayoutsByIDRequest>(obj);
            OnDeleteLayoutsByIDRequestEvent?.Invoke(this, new DeleteLayoutsByIDRequestArgs() { EncryptedAuthToken = deleteLayoutsByIDRequest.EncryptedAuthToken, ID = deleteLayoutsByIDRequest.ID, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete Layout rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteLayoutsByIDResponse(TransportMessage obj)
        {
            var deleteLayoutsByIDResponse = _rabbitHandler.OnRequestResponse<DeleteLayoutsByIDResponse>(obj);
            OnDeleteLayoutsByIDResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the get all Layouts rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllLayoutsRequest(TransportMessage obj)
        {
            var getAllLayoutsRequest = _rabbitHandler.OnRequestResponse<GetAllLayoutsRequest>(obj);
            OnGetAllLayoutsRequestEvent?.Invoke(this, new RequestArgs() { EncryptedAuthToken = getAllLayoutsRequest.EncryptedAuthToken, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get all Layouts rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllLayoutsResponse(TransportMessage obj)
        {
            var getAllLayoutsResponse = _rabbitHandler.OnRequestResponse<GetAllLayoutsResponse>(obj);
            OnGetAllLayoutsResponseEvent?.Invoke(this, new GetAllLayoutsResponseArgs() { GetAllLayoutsResponse = getAllLayoutsResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        #region Factory EDID
        /// <summary>
        /// Get triggered when we receive a "get factory edid list request"
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetFactoryEDIDListRequest(TransportMessage obj)
        {
            var getAllDevicesRequest = _rabbitHandler.OnRequestResponse<GetFactoryEDIDListRequest>(obj);
            OnGetFactoryEDIDListRequestEvent?.Invoke(this, new RequestArgs()
            {
                EncryptedAuthToken = getAllDevicesRequest.EncryptedAuthToken,
                CorrelationID = obj.CorrelationID,
                ReplyTo = obj.ReplyTo
            });
        }

        /// <summary>
        /// Do the transform for the get factory edid message.
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetFactoryEDIDListResponse(TransportMessage obj)
        {
            var factoryEDIDList = _rabbitHandler.OnRequestResponse<GetFactoryEDIDListResponse>(obj);
            OnGetFactoryEDIDListResponseEvent?.Invoke(this, new GetFactoryEDIDListResponseArgs()
            {
                GetFactoryEDIDListResponse = factoryEDIDList,
                CorrelationID = obj.CorrelationID,
                ReplyTo = obj.ReplyTo
            });
        }

        /// <summary>
        /// Do the transform for the set factory edid rabbitmq response type
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnSetFactoryEDIDResponse(TransportMessage obj)
        {
            _rabbitHandler.OnRequestResponse<SetFactoryEDIDResponse>(obj);
            // The result is discarded; receiving the message is what raises the event, always with
            // true.
            OnSetFactoryEDIDResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the set factory edid rabbitmq request type 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnSetFactoryEDIDRequest(TransportMessage obj)
        {
            var setFactoryEDIDRequest = _rabbitHandler.OnRequestResponse<SetFactoryEDIDRequest>(obj);
            OnSetFactoryEDIDRequestEvent?.Invoke(this, new SetFactoryEDIDRequestArgs()
            {
                EncryptedAuthToken = setFactoryEDIDRequest.EncryptedAuthToken,
                SetFactoryEDIDRequest = setFactoryEDIDRequest,
                CorrelationID = obj.CorrelationID,
                ReplyTo = obj.ReplyTo
            });
        }
        #endregion

        /// <summary>
        /// Do the fanout transform for the device deleted rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeviceDeletedFanout(TransportMessage obj)
        {
            var deviceDeleted = _rabbitHandler.OnRequestResponse<DeviceDeleted>(obj);
            OnDeviceDeletedEvent?.Invoke(this, new DeviceDeletedArgs() { Deleted = deviceDeleted });
        }

        /// <summary>
        /// Do the fanout transform for the device updated rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeviceUpdatedFanout(TransportMessage obj)
        {
            var deviceUpdated = _rabbitHandler.OnRequestResponse<DeviceUpdated>(obj);
            OnDeviceUpdatedEvent?.Invoke(this, new DeviceUpdatedArgs() { Updated = deviceUpdated });
        }

        /// <summary>
        /// Do the fanout transform for the transmitter added rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeviceAddedFanout(TransportMessage obj)
        {
            var transmitterAdded = _rabbitHandler.OnRequestResponse<DeviceAdded>(obj);
            OnDeviceAddedEvent?.Invoke(this, new DeviceAddedArgs() { Added = transmitterAdded });
        }

        /// <summary>
        /// Do the fanout transform for the DeviceTotalUpdatedDetails rabbit mq type
        /// </summary>
        /// <param name="tm">The RabbitMQ transport message.</param>
        private void OnDeviceTotalUpdatedDetailsFanout(TransportMessage tm)
        {
            var deviceTotalUpdateDetails = _rabbitHandler.OnRequestResponse<DeviceTotalUpdatedDetails>(tm);
            OnDeviceTotalUpdateDetailsEvent?.Invoke(this, new DeviceTotalUpdatedDetailsArgs(deviceTotalUpdateDetails));
        }

        /// <summary>
        /// Do the fanout transform for the TransmitterFolderSet rabbit mq type.
        /// </summary>
        /// <param name="tm">The RabbitMQ transport message.</param>
        private void OnTransmitterFolderSet(TransportMessage tm)
        {
            var fanout = _rabbitHandler.OnRequestResponse<TransmitterFolderSet>(tm);
            TransmitterFolderSetEvent?.Invoke(this, new TransmitterFolderSetArgs(fanout.DeviceIDList, fanout.FolderID));
        }

        /// <summary>
        /// Do the fanout transform for the TransmitterOrderSet rabbit mq type. 
        /// </summary>
        /// <param name="tm">The RabbitMQ transport message.</param>
        private void OnTransmitterOrderSet(TransportMessage tm)
        {
            var fanout = _rabbitHandler.OnRequestResponse<TransmitterOrderSet>(tm);
            TransmitterOrderSetEvent?.Invoke(this, new TransmitterOrderSetArgs(fanout.Transmitters));
        }

        /// <summary>
        /// Do the transform for the update device rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateDeviceResponse(TransportMessage obj)
        {
            var updateDeviceResponse = _rabbitHandler.OnRequestResponse<UpdateDeviceResponse>(obj);
            OnUpdateDeviceResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the update icron rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateIcronResponse(TransportMessage obj)
        {
            UpdateIcronResponse updateIcronResponse = _rabbitHandler.OnRequestResponse<UpdateIcronResponse>(obj);
            OnUpdateIcronResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the create Device rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateDeviceResponse(TransportMessage obj)
        {
            var createDeviceResponse = _rabbitHandler.OnRequestResponse<CreateDeviceResponse>(obj);
            OnCreateDeviceResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the device connected request
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeviceConnectedRequest(TransportMessage obj)
        {
            var deviceConnectedRequest = _rabbitHandler.OnRequestResponse<DeviceConnectedRequest>(obj);
            // Constructor order is token, device, ReplyTo, CorrelationID.
            OnDeviceConnectedRequestEvent?.Invoke(this, new DeviceConnectedRequestArgs(deviceConnectedRequest.EncryptedAuthToken, deviceConnectedRequest.Device, obj.ReplyTo, obj.CorrelationID));
        }

        /// <summary>
        /// Turn the raw rabbit mq response for deviceOrDeviceGroupInformation into a new response and forward 
        /// to the service wide events.
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeviceOrDeviceGroupInformationResponse(TransportMessage obj)
        {
            // A device information response is turned into update device requests. This happens
            // only when the status is SUCCESS; any other status is dropped without raising an
            // event.
            var deviceOrDeviceGroupInformationResponse = _rabbitHandler.OnRequestResponse<Messages.Responses.DeviceOrDeviceGroupInformationResponse>(obj);
            if (deviceOrDeviceGroupInformationResponse.Status == Messages.Responses.Response.Statuses.SUCCESS)
            {
                // When nobody is subscribed, the device list is not walked at all.
                if (OnUpdateDeviceRequestEvent != null)
                {
                    // An empty device list raises no events.
                    foreach (Messages.DeviceObject deviceObject in deviceOrDeviceGroupInformationResponse.ResponseResult.Devices)
                    {
                        // One event is raised per device. Every event uses this listener's own
                        // service token and type name as sender, and all of them share the same
                        // CorrelationID and ReplyTo. WriteNow is left at its default.
                        OnUpdateDeviceRequestEvent?.Invoke(this, new UpdateDeviceRequestArgs()
                        {
                            EncryptedAuthToken = _encryptedAuthToken,
                            Sender = typeof(RabbitMQConfigurationListener).ToString(),
                            Device = deviceObject,
                            CorrelationID = obj.CorrelationID,
                            ReplyTo = obj.ReplyTo
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Do the transform for the update device rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateDeviceRequest(TransportMessage obj)
        {
            var updateDeviceRequest = _rabbitHandler.OnRequestResponse<UpdateDeviceRequest>(obj);
            OnUpdateDeviceRequestEvent?.Invoke(this, new UpdateDeviceRequestArgs()
            {
                EncryptedAuthToken = updateDeviceRequest.EncryptedAuthToken,
                Sender = updateDeviceRequest.Sender,
                Device = updateDeviceRequest.Device,
                WriteNow = updateDeviceRequest.WriteNow,
                CorrelationID = obj.CorrelationID,
                ReplyTo = obj.ReplyTo
            });
        }

        /// <summary>
        /// Do the transform for the update icron rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateIcronRequest(TransportMessage obj)
        {
            var updateIcronRequest = _rabbitHandler.OnRequestResponse<UpdateIcronRequest>(obj);
            OnUpdateIcronRequestEvent?.Invoke(this, new UpdateIcronRequestArgs()
            {
                EncryptedAuthToken = updateIcronRequest.EncryptedAuthToken,
                DeviceID = updateIcronRequest.DeviceID,
                Icron = updateIcronRequest.Icron,
                ReplyTo = obj.ReplyTo,
                CorrelationID = obj.CorrelationID
            });
        }

        /// <summary>
        /// Do the transform for the create automatic backup rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateAutomaticBackupRequest(TransportMessage obj)
        {
            // The body is deserialized, but none of its content, token or envelope is passed on.
            // The args are empty.
            _rabbitHandler.OnRequestResponse<CreateAutomaticBackupRequest>(obj);
            OnCreateAutomaticBackupRequestEvent?.Invoke(this, new CreateAutomaticBackupRequestArgs());
        }

        /// <summary>
        /// Do the transform for the delete Device rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteDevicesByIDRequest(TransportMessage obj)
        {
            var deleteDevicesByIDRequest = _rabbitHandler.OnRequestResponse<DeleteDevicesByIDRequest>(obj);
            OnDeleteDevicesByIDRequestEvent?.Invoke(this, new DeleteDevicesByIDRequestArgs() { EncryptedAuthToken = deleteDevicesByIDRequest.EncryptedAuthToken, ID = deleteDevicesByIDRequest.ID, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete Device rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteDevicesByIDResponse(TransportMessage obj)
        {
            var deleteDevicesByIDResponse = _rabbitHandler.OnRequestResponse<DeleteDevicesByIDResponse>(obj);
            OnDeleteDevicesByIDResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the get Device rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetDevicesByIDRequest(TransportMessage obj)
        {
            var getDevicesByIDRequest = _rabbitHandler.OnRequestResponse<GetDevicesByIDRequest>(obj);
            OnGetDevicesByIDRequestEvent?.Invoke(this, new GetDevicesByIDRequestArgs() { EncryptedAuthToken = getDevicesByIDRequest.EncryptedAuthToken, ID = getDevicesByIDRequest.ID, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get devices by index rabbit mq endpoint. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetDevicesByIndicesRequest(TransportMessage obj)
        {
            var getDevicesByIndicesRequest = _rabbitHandler.OnRequestResponse<GetDevicesByIndicesRequest>(obj);
            // Constructor order is index list, target, token, ReplyTo, CorrelationID.
            OnGetDevicesByIndicesRequestEvent?.Invoke(this, new GetDevicesByIndicesRequestArgs(getDevicesByIndicesRequest.IndexList, getDevicesByIndicesRequest.Target, getDevicesByIndicesRequest.EncryptedAuthToken, obj.ReplyTo, obj.CorrelationID));
        }

        /// <summary>
        /// Do the transform for the sync devices request
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message</param>
        private void OnSyncDevicesRequest(TransportMessage obj)
        {
            var syncDevicesRequest = _rabbitHandler.OnRequestResponse<SyncDevicesRequest>(obj);
            // The Fanout flag is passed through the constructor; the token and envelope are set
            // afterwards.
            OnSyncDevicesRequestEvent?.Invoke(this, new SyncDevicesRequestArgs(syncDevicesRequest.Fanout) { EncryptedAuthToken = syncDevicesRequest.EncryptedAuthToken, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the get Device rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetDevicesByIDResponse(TransportMessage obj)
        {
            var getDevicesByIDResponse = _rabbitHandler.OnRequestResponse<GetDevicesByIDResponse>(obj);
            OnGetDevicesByIDResponseEvent?.Invoke(this, new GetDevicesByIDResponseArgs() { GetDevicesByIDResponse = getDevicesByIDResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get devices by index rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetDevicesByIndicesResponse(TransportMessage obj)
        {
            var getDevicesByIndicesResponse = _rabbitHandler.OnRequestResponse<GetDevicesByIndicesResponse>(obj);
            OnGetDevicesByIndicesResponseEvent?.Invoke(this, new GetDevicesByIndicesResponseArgs() { GetDevicesByIndicesResponse = getDevicesByIndicesResponse, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the create Device rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateDeviceRequest(TransportMessage obj)
        {
            var createDeviceRequest = _rabbitHandler.OnRequestResponse<CreateDeviceRequest>(obj);
            OnCreateDeviceRequestEvent?.Invoke(this, new CreateDeviceRequestArgs() { EncryptedAuthToken = createDeviceRequest.EncryptedAuthToken, CreateDeviceRequest = createDeviceRequest, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get all Devices rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllDevicesRequest(TransportMessage obj)
        {
            var getAllDevicesRequest = _rabbitHandler.OnRequestResponse<GetAllDevicesRequest>(obj);
            OnGetAllDevicesRequestEvent?.Invoke(this, new RequestArgs() { EncryptedAuthToken = getAllDevicesRequest.EncryptedAuthToken, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get connected Devices rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetConnectedDevicesRequest(TransportMessage obj)
        {
            var getConnectedDevicesRequest = _rabbitHandler.OnRequestResponse<GetConnectedDevicesRequest>(obj);
            OnGetConnectedDevicesRequestEvent?.Invoke(this, new RequestArgs() { EncryptedAuthToken = getConnectedDevicesRequest.EncryptedAuthToken, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get all Devices with no license rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllDevicesNoLicenseRequest(TransportMessage obj)
        {
            var getAllDevicesNoLicenseRequest = _rabbitHandler.OnRequestResponse<GetAllDevicesNoLicenseRequest>(obj);
            OnGetAllDevicesNoLicenseRequestEvent?.Invoke(this, new RequestArgs() { EncryptedAuthToken = getAllDevicesNoLicenseRequest.EncryptedAuthToken, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get all Devices rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllDevicesResponse(TransportMessage obj)
        {
            var getAllDevicesResponse = _rabbitHandler.OnRequestResponse<GetAllDevicesResponse>(obj);
            OnGetAllDevicesResponseEvent?.Invoke(this, new GetAllDevicesResponseArgs() { GetAllDevicesResponse = getAllDevicesResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get all Devices with no license rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetAllDevicesNoLicenseResponse(TransportMessage obj)
        {
            var getAllDevicesNoLicenseResponse = _rabbitHandler.OnRequestResponse<GetAllDevicesNoLicenseResponse>(obj);
            OnGetAllDevicesNoLicenseResponseEvent?.Invoke(this, new GetAllDevicesNoLicenseResponseArgs() { GetAllDevicesNoLicenseResponse = getAllDevicesNoLicenseResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Process the incoming rabbit request to get system firmware.
        /// </summary>
        /// <param name="tm">The incoming rabbit transport message.</param>
        private void OnGetSystemFirmwareRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<GetSystemFirmwareRequest>(tm);
            // Only the envelope is forwarded; no field of the request body reaches the event args.
            GetSystemFirmwareEvent?.Invoke(this, new GetSystemFirmwareRequestArgs(tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Process the incoming rabbit request to prepare the system firmware.
        /// </summary>
        /// <param name="tm">The incoming rabbit transport message.</param>
        private void OnPrepareSystemFirmwareRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<PrepareSystemFirmwareRequest>(tm);
            // The firmware version and device list come from the body; the token is not forwarded.
            PrepareSystemFirmwareEvent?.Invoke(this, new PrepareSystemFirmwareRequestArgs(request.Version, request.DeviceIDList, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Handle the folder get all request.
        /// </summary>
        /// <param name="tm">The incoming transport message.</param>
        private void OnFolderGetAllRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<FolderGetAllRequest>(tm);
            // Only ReplyTo and CorrelationID are passed on. The request carries no token into the
            // args.
            FolderGetAllEvent?.Invoke(this, new FolderGetAllRequestArgs(tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Handle the folder add request.
        /// </summary>
        /// <param name="tm">The incoming transport message.</param>
        private void OnFolderAddRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<FolderAddRequest>(tm);
            FolderAddEvent?.Invoke(this, new FolderAddRequestArgs(request.Folder, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Handle the folder delete request.
        /// </summary>
        /// <param name="tm">The incoming transport message.</param>
        private void OnFolderDeleteRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<FolderDeleteRequest>(tm);
            // Folder delete is the only folder request here that forwards the encrypted auth
            // token, along with the target folder for moved entities and the DeleteEntities flag.
            FolderDeleteEvent?.Invoke(this, new FolderDeleteRequestArgs(request.FolderID, request.NewFolderID, request.EntityType, request.EncryptedAuthToken, request.DeleteEntities, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Handle the folder update request.
        /// </summary>
        /// <param name="tm">The incoming transport message.</param>
        private void OnFolderUpdateRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<FolderUpdateRequest>(tm);
            FolderUpdateEvent?.Invoke(this, new FolderUpdateRequestArgs(request.Folder, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Handle the folder added fanout message
        /// </summary>
        /// <param name="tm">The transport message being received</param>
        private void OnFolderAdded(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<FolderAdded>(tm);
            FolderAddedEvent?.Invoke(this, new FolderAddedArgs(request.Folder));
        }

        /// <summary>
        /// Handle the folder deleted fanout message
        /// </summary>
        /// <param name="tm">The transport message being received</param>
        private void OnFolderDeleted(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<FolderDeleted>(tm);
            FolderDeletedEvent?.Invoke(this, new FolderDeletedArgs(request.FolderID, request.EntityType));
        }

        /// <summary>
        /// Handle the folder updated fanout message
        /// </summary>
        /// <param name="tm">The transport message being received</param>
        private void OnFolderUpdated(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<FolderUpdated>(tm);
            FolderUpdatedEvent?.Invoke(this, new FolderUpdatedArgs(request.Folder));
        }

        /// <summary>
        /// Process the incoming rabbit request to set a device to a specific folder.
        /// </summary>
        /// <param name="tm">The incoming transport message.</param>
        private void OnSetDeviceFolderRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<SetDeviceFolderRequest>(tm);
            // Constructor order is device list, entity type, folder, ReplyTo, CorrelationID.
            SetDeviceFolderEvent?.Invoke(this, new SetDeviceFolderRequestArgs(request.DeviceIDList, request.EntityType, request.FolderID, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Process the incoming rabbit request to set the order of a device.
        /// </summary>
        /// <param name="tm">The incoming transport message.</param>
        private void OnSetDeviceOrderRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<SetDeviceOrderRequest>(tm);
            SetDeviceOrderEvent?.Invoke(this, new SetDeviceOrderRequestArgs(request.DeviceID, request.EntityType, request.Order, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Process the incoming rabbit request to move a layout to a specific folder
        /// </summary>
        /// <param name="tm">The incoming transport message</param>
        private void OnSetLayoutFolderRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<SetLayoutFolderRequest>(tm);
            SetLayoutFolderEvent?.Invoke(this, new SetLayoutFolderRequestArgs(request.LayoutIDList, request.FolderID, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Process the incoming rabbit request to set the order of a layout.
        /// </summary>
        /// <param name="tm">The incoming transport message.</param>
        private void OnSetLayoutOrderRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<SetLayoutOrderRequest>(tm);
            SetLayoutOrderEvent?.Invoke(this, new SetLayoutOrderRequestArgs(request.LayoutID, request.Order, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Process the incoming rabbit request to sort entities
        /// </summary>
        /// <param name="tm">The incoming transport message</param>
        private void OnSortLayoutRequest(TransportMessage tm)
        {
            var request = _rabbitHandler.OnRequestResponse<SortEntityRequest>(tm);
            // This handler serves SortEntityRequest for every entity type, not only layouts. The
            // entity type is passed on to subscribers.
            SortEntityEvent?.Invoke(this, new SortEntityRequestArgs(request.FolderID, request.SortDirection, request.EntityType, tm.ReplyTo, tm.CorrelationID));
        }

        /// <summary>
        /// Do the fanout transform for the user deleted rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserDeletedFanout(TransportMessage obj)
        {
            var userDeleted = _rabbitHandler.OnRequestResponse<UserDeleted>(obj);
            OnUserDeletedEvent?.Invoke(this, new UserDeletedArgs() { Deleted = userDeleted });
        }

        /// <summary>
        /// Do the fanout transform for the user updated rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserUpdatedFanout(TransportMessage obj)
        {
            var userUpdated = _rabbitHandler.OnRequestResponse<UserUpdated>(obj);
            OnUserUpdatedEvent?.Invoke(this, new UserUpdatedArgs() { Updated = userUpdated });
        }

        /// <summary>
        /// Do the fanout transform for the user added rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserAddedFanout(TransportMessage obj)
        {
            var userAdded = _rabbitHandler.OnRequestResponse<UserAdded>(obj);
            OnUserAddedEvent?.Invoke(this, new UserAddedArgs() { Added = userAdded });
        }

        /// <summary>
        /// Do the fanout transform for the user lockout rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserLockoutFanout(TransportMessage obj)
        {
            var userLockout = _rabbitHandler.OnRequestResponse<UserLockout>(obj);
            // The explicit null check behaves the same as the ?.Invoke used elsewhere.
            if (OnUserLockoutEvent != null)
            {
                OnUserLockoutEvent(this, new UserLockoutArgs() { Lockout = userLockout });
            }
        }

        /// <summary>
        /// Do the fanout transform for the user login rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserLoginFanout(TransportMessage obj)
        {
            var userLogin = _rabbitHandler.OnRequestResponse<UserLogin>(obj);
            // The explicit null check behaves the same as the ?.Invoke used elsewhere.
            if (OnUserLoginEvent != null)
            {
                OnUserLoginEvent(this, new UserLoginArgs() { Login = userLogin });
            }
        }

        /// <summary>
        /// Do the transform for the create user rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateUserRequest(TransportMessage obj)
        {
            var createUserRequest = _rabbitHandler.OnRequestResponse<CreateUserRequest>(obj);
            OnCreateUserRequestEvent?.Invoke(this, new CreateUserRequestArgs() { EncryptedAuthToken = createUserRequest.EncryptedAuthToken, CreateUserRequest = createUserRequest, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the create User rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateUserResponse(TransportMessage obj)
        {
            var createUserResponse = _rabbitHandler.OnRequestResponse<CreateUserResponse>(obj);
            OnCreateUserResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the update User rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateUserResponse(TransportMessage obj)
        {
            var updateUserResponse = _rabbitHandler.OnRequestResponse<UpdateUserResponse>(obj);
            OnUpdateUserResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the update User rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateUserRequest(TransportMessage obj)
        {
            var updateUserRequest = _rabbitHandler.OnRequestResponse<UpdateUserRequest>(obj);
            OnUpdateUserRequestEvent?.Invoke(this, new UpdateUserRequestArgs() { EncryptedAuthToken = updateUserRequest.EncryptedAuthToken, User = updateUserRequest.User, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the validate User rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnValidateUserResponse(TransportMessage obj)
        {
            var validateUserReponse = _rabbitHandler.OnRequestResponse<ValidateUserResponse>(obj);
            OnValidateUserResponseEvent?.Invoke(this, new ValidateUserResponseArgs() { ValidateUserResponse = validateUserReponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the validate User rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnValidateUserRequest(TransportMessage obj)
        {
            var validateUserRequest = _rabbitHandler.OnRequestResponse<ValidateUserRequest>(obj);
            // Validation args carry the user ID and the plain-text password, with no encrypted
            // auth token.
            OnValidateUserRequestEvent?.Invoke(this, new ValidateUserRequestArgs() { UserID = validateUserRequest.UserID, PlainTextPassword = validateUserRequest.PlainTextPassword, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the validate questions rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnValidateQuestionsResponse(TransportMessage obj)
        {
            var validateQuestionsResponse = _rabbitHandler.OnRequestResponse<ValidateQuestionsResponse>(obj);
            OnValidateQuestionsResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the validate questions rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnValidateQuestionsRequest(TransportMessage obj)
        {
            var validateQuestionsRequest = _rabbitHandler.OnRequestResponse<ValidateQuestionsRequest>(obj);
            OnValidateQuestionsRequestEvent?.Invoke(this, new ValidateQuestionsRequestArgs() { EncryptedAuthToken = validateQuestionsRequest.EncryptedAuthToken, Questions = validateQuestionsRequest.Questions, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the has access To rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnHasAccessToResponse(TransportMessage obj)
        {
            var hasAccessToResponse = _rabbitHandler.OnRequestResponse<HasAccessToResponse>(obj);
            OnHasAccessToResponseEvent?.Invoke(this, new HasAccessToResponseArgs() { HasAccessToResponse = hasAccessToResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the isAdmin To rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnIsAdminResponse(TransportMessage obj)
        {
            var isAdminResponse = _rabbitHandler.OnRequestResponse<IsAdminResponse>(obj);
            OnIsAdminResponseEvent?.Invoke(this, new IsAdminResponseArgs() { IsAdminResponse = isAdminResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the isAdmin  rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnIsAdminRequest(TransportMessage obj)
        {
            var isAdminRequest = _rabbitHandler.OnRequestResponse<IsAdminRequest>(obj);
            OnIsAdminRequestEvent?.Invoke(this, new IsAdminRequestArgs() { EncryptedAuthToken = isAdminRequest.EncryptedAuthToken, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the hasAccessTo  rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnHasAccessToRequest(TransportMessage obj)
        {
            var hasAccessToRequest = _rabbitHandler.OnRequestResponse<HasAccessToRequest>(obj);
            OnHasAccessToRequestEvent?.Invoke(this, new HasAccessToRequestArgs() { EncryptedAuthToken = hasAccessToRequest.EncryptedAuthToken, DeviceIDs = hasAccessToRequest.DeviceIDs, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the reset service account rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnResetServiceAccountRequest(TransportMessage obj)
        {
            var resetServiceAccountRequest = _rabbitHandler.OnRequestResponse<ResetServiceAccountRequest>(obj);
            OnResetServiceAccountReqeuestEvent?.Invoke(this, new ResetServiceAccountRequestArgs() { EncryptedAuthToken = resetServiceAccountRequest.EncryptedAuthToken, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the set user answers rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnSetUserAnswersResponse(TransportMessage obj)
        {
            var setUserAnswersResponse = _rabbitHandler.OnRequestResponse<SetUserAnswersResponse>(obj);
            OnSetUserAnswersResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the set user answers rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnSetUserAnswersRequest(TransportMessage obj)
        {
            var setUserAnswersRequest = _rabbitHandler.OnRequestResponse<SetUserAnswersRequest>(obj);
            OnSetUserAnswersRequestEvent?.Invoke(this, new SetUserAnswersRequestArgs() { EncryptedAuthToken = setUserAnswersRequest.EncryptedAuthToken, Questions = setUserAnswersRequest.Questions, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the change user password rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnChangeUserPasswordResponse(TransportMessage obj)
        {
            var changeUserPasswordResponse = _rabbitHandler.OnRequestResponse<ChangeUserPasswordResponse>(obj);
            OnChangeUserPasswordResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the change user password rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnChangeUserPasswordRequest(TransportMessage obj)
        {
            var changeUserPasswordRequest = _rabbitHandler.OnRequestResponse<ChangeUserPasswordRequest>(obj);
            // Both old and new plain-text passwords are forwarded, together with the caller's
            // token.
            OnChangeUserPasswordRequestEvent?.Invoke(this, new ChangeUserPasswordRequestArgs() { EncryptedAuthToken = changeUserPasswordRequest.EncryptedAuthToken, OldPlainTextPassword = changeUserPasswordRequest.OldPlainTextPassword, NewPlainTextPassword = changeUserPasswordRequest.NewPlainTextPassword, UserID = changeUserPasswordRequest.UserID, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete User rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteUsersByIDRequest(TransportMessage obj)
        {
            var deleteUsersByIDRequest = _rabbitHandler.OnRequestResponse<DeleteUsersByIDRequest>(obj);
            OnDeleteUsersByIDRequestEvent?.Invoke(this, new DeleteUsersByIDRequestArgs() { EncryptedAuthToken = deleteUsersByIDRequest.EncryptedAuthToken, IDs = deleteUsersByIDRequest.IDs, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete User rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteUsersByIDResponse(TransportMessage obj)
        {
            var deleteUsersByIDResponse = _rabbitHandler.OnRequestResponse<DeleteUsersByIDResponse>(obj);
            OnDeleteUsersByIDResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the get all Users rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUsersRequest(TransportMessage obj)
        {
            var getUsersRequest = _rabbitHandler.OnRequestResponse<GetAllUsersRequest>(obj);
            // The token is passed through the constructor; the envelope fields are set afterwards.
            OnGetAllUsersRequestEvent?.Invoke(this, new GetAllUsersRequestArgs(getUsersRequest.EncryptedAuthToken) { ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the get User By ID rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUsersByIDRequest(TransportMessage obj)
        {
            var getUsersByIDRequest = _rabbitHandler.OnRequestResponse<GetUsersByIDRequest>(obj);
            OnGetUsersByIDRequestEvent?.Invoke(this, new GetUsersByIDRequestArgs() { EncryptedAuthToken = getUsersByIDRequest.EncryptedAuthToken, IDs = getUsersByIDRequest.IDs, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get user by userID rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUsersByUserIDRequest(TransportMessage obj)
        {
            var getUsersByUserIDRequest = _rabbitHandler.OnRequestResponse<GetUsersByUserIDRequest>(obj);
            // The user ID list is passed through the constructor; the token and envelope are set
            // afterwards.
            OnGetUsersByUserIDRequestEvent?.Invoke(this, new GetUsersByUserIDRequestArgs(getUsersByUserIDRequest.UserIDs) { EncryptedAuthToken = getUsersByUserIDRequest.EncryptedAuthToken, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the get Users rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUsersResponse(TransportMessage obj)
        {
            var getUsersResponse = _rabbitHandler.OnRequestResponse<GetAllUsersResponse>(obj);
            OnGetAllUsersResponseEvent?.Invoke(this, new GetAllUsersResponseArgs() { GetUsersResponse = getUsersResponse, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the get user by userids rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUsersByUserIDResponse(TransportMessage obj)
        {
            var getUsersByUserIDResponse = _rabbitHandler.OnRequestResponse<GetUsersByUserIDResponse>(obj);
            OnGetUsersByUserIDResponseEvent?.Invoke(this, new GetUsersByUserIDResponseArgs() { Response = getUsersByUserIDResponse, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the get Users by id rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUsersByIDResponse(TransportMessage obj)
        {
            var getUsersByIDResponse = _rabbitHandler.OnRequestResponse<GetUsersByIDResponse>(obj);
            OnGetUsersByIDResponseEvent?.Invoke(this, new GetUsersByIDResponseArgs() { GetUsersByIDResponse = getUsersByIDResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the fanout transform for the user group deleted rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserGroupDeletedFanout(TransportMessage obj)
        {
            var userGroupDeleted = _rabbitHandler.OnRequestResponse<UserGroupDeleted>(obj);
            OnUserGroupDeletedEvent?.Invoke(this, new UserGroupDeletedArgs() { Deleted = userGroupDeleted });
        }

        /// <summary>
        /// Do the fanout transform for the user group updated rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserGroupUpdatedFanout(TransportMessage obj)
        {
            var userGroupUpdated = _rabbitHandler.OnRequestResponse<UserGroupUpdated>(obj);
            OnUserGroupUpdatedEvent?.Invoke(this, new UserGroupUpdatedArgs() { Updated = userGroupUpdated });
        }

        /// <summary>
        /// Do the fanout transform for the user group added rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUserGroupAddedFanout(TransportMessage obj)
        {
            var userAdded = _rabbitHandler.OnRequestResponse<UserGroupAdded>(obj);
            OnUserGroupAddedEvent?.Invoke(this, new UserGroupAddedArgs() { Added = userAdded });
        }

        /// <summary>
        /// Do the transform for the create user group rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateUserGroupRequest(TransportMessage obj)
        {
            CreateUserGroupRequest createUserGroupRequest = _rabbitHandler.OnRequestResponse<CreateUserGroupRequest>(obj);
            OnCreateUserGroupRequestEvent?.Invoke(this, new CreateUserGroupRequestArgs() { EncryptedAuthToken = createUserGroupRequest.EncryptedAuthToken, CreateUserGroupRequest = createUserGroupRequest, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the create User group rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnCreateUserGroupResponse(TransportMessage obj)
        {
            CreateUserGroupResponse createUserGroupResponse = _rabbitHandler.OnRequestResponse<CreateUserGroupResponse>(obj);
            OnCreateUserGroupResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the update User group rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateUserGroupResponse(TransportMessage obj)
        {
            UpdateUserGroupResponse updateUserGroupResponse = _rabbitHandler.OnRequestResponse<UpdateUserGroupResponse>(obj);
            OnUpdateUserGroupResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the update User group rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnUpdateUserGroupRequest(TransportMessage obj)
        {
            var updateUserGroupRequest = _rabbitHandler.OnRequestResponse<UpdateUserGroupRequest>(obj);
            OnUpdateUserGroupRequestEvent?.Invoke(this, new UpdateUserGroupRequestArgs() { EncryptedAuthToken = updateUserGroupRequest.EncryptedAuthToken, UserGroup = updateUserGroupRequest.UserGroup, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete User group rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteUserGroupsByIDRequest(TransportMessage obj)
        {
            DeleteUserGroupsByIDRequest deleteUserGroupsByIDRequest = _rabbitHandler.OnRequestResponse<DeleteUserGroupsByIDRequest>(obj);
            OnDeleteUserGroupsByIDRequestEvent?.Invoke(this, new DeleteUserGroupsByIDRequestArgs() { EncryptedAuthToken = deleteUserGroupsByIDRequest.EncryptedAuthToken, IDs = deleteUserGroupsByIDRequest.IDs, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the delete User group rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnDeleteUserGroupsByIDResponse(TransportMessage obj)
        {
            DeleteUserGroupsByIDResponse deleteUserGroupsByIDResponse = _rabbitHandler.OnRequestResponse<DeleteUserGroupsByIDResponse>(obj);
            OnDeleteUserGroupsByIDResponseEvent?.Invoke(this, true);
        }

        /// <summary>
        /// Do the transform for the get all User groups rabbit mq type. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUserGroupsRequest(TransportMessage obj)
        {
            GetAllUserGroupsRequest getUserGroupsRequest = _rabbitHandler.OnRequestResponse<GetAllUserGroupsRequest>(obj);
            // The token is passed through the constructor; the envelope fields are set afterwards.
            OnGetAllUserGroupsRequestEvent?.Invoke(this, new GetAllUserGroupsRequestArgs(getUserGroupsRequest.EncryptedAuthToken) { ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the get User group By ID rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUserGroupsByIDRequest(TransportMessage obj)
        {
            GetUserGroupsByIDRequest getUserGroupsByIDRequest = _rabbitHandler.OnRequestResponse<GetUserGroupsByIDRequest>(obj);
            OnGetUserGroupsByIDRequestEvent?.Invoke(this, new GetUserGroupsByIDRequestArgs() { EncryptedAuthToken = getUserGroupsByIDRequest.EncryptedAuthToken, IDs = getUserGroupsByIDRequest.IDs, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get User groups by name rabbit mq request. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUserGroupsByNameRequest(TransportMessage obj)
        {
            GetUserGroupsByNameRequest getUserGroupsByNameRequest = _rabbitHandler.OnRequestResponse<GetUserGroupsByNameRequest>(obj);
            OnGetUserGroupsByNameRequestEvent?.Invoke(this, new GetUserGroupsByNameRequestArgs() { EncryptedAuthToken = getUserGroupsByNameRequest.EncryptedAuthToken, UserGroupNames = getUserGroupsByNameRequest.UserGroupNames, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }

        /// <summary>
        /// Do the transform for the get User group rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUserGroupsResponse(TransportMessage obj)
        {
            GetAllUserGroupsResponse getUserGroupsResponse = _rabbitHandler.OnRequestResponse<GetAllUserGroupsResponse>(obj);
            OnGetAllUserGroupsResponseEvent?.Invoke(this, new GetAllUserGroupsResponseArgs() { GetUserGroupsResponse = getUserGroupsResponse, ReplyTo = obj.ReplyTo, CorrelationID = obj.CorrelationID });
        }

        /// <summary>
        /// Do the transform for the get User groups by id rabbit mq response. 
        /// </summary>
        /// <param name="obj">The RabbitMQ transport message.</param>
        private void OnGetUserGroupsByIDResponse(TransportMessage obj)
        {
            var getUserGroupsByIDResponse = _rabbitHandler.OnRequestResponse<GetUserGroupsByIDResponse>(obj);
            OnGetUserGroupsByIDResponseEvent?.Invoke(this, new GetUserGroupsByIDResponseArgs() { GetUserGroupsByIDResponse = getUserGroupsByIDResponse, CorrelationID = obj.CorrelationID, ReplyTo = obj.ReplyTo });
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// IDisposable interface dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is skipped because everything has already been released by the
            // explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Deconstructor - IDisposable interface
        /// </summary>
        ~RabbitMQConfigurationListener()
        {
            // Finalizer path: only the disposed flag is updated, and no managed members are
            // touched.
            Dispose(false);
        }

        /// <summary>
        /// Proper way to dispose
        /// </summary>
        /// <param name="disposing">Called from Dispose or destructor</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls, or a finalizer running after Dispose, do nothing.
            if (_disposed)
                return;

            // Managed members are released only on an explicit Dispose. On the finalizer path they
            // may already have been collected, so they are not touched.
            if (disposing)
            {
                if (_autoBackupTimer != null)
                {
                    // The timer is stopped before it is disposed so that no new tick is queued
                    // while it is being torn down.
                    _autoBackupTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    _autoBackupTimer.Dispose();
                    // The field is cleared so that later null checks see the timer as gone.
                    _autoBackupTimer = null;
                }

                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    // The handler is cleared so that its subscriptions are not used after
                    // disposal.
                    _rabbitHandler = null;
                } 
            }

            // The flag is set on both the Dispose and the finalizer paths.
            _disposed = true;
        }
        #endregion
    }
}
