/*
 * Keeps system-generated tags in a tag service in step with device, display-array and layout
 * configuration, and turns tag-change messages from a fanout exchange into .NET events. Built with
 * the seven-argument constructor, it runs a full sync at once and then reacts to configuration
 * listener events. For each change it reads the entity back through the configuration requestor,
 * turns its SystemTag-marked properties into tag strings by reflection, sends delete and associate
 * requests through the tags requestor, and fans out TagsDeleted, TagsUpdated and TagsAdded
 * messages. Built with the two-argument constructor, it only subscribes to those four message
 * types and raises the matching public events.
 */
using Echo.ConfigurationRabbitMQ;
using Echo.Configuration;
using Echo.Messages;
using Echo.Messages.Config;
using Echo.Messages.Config.EventArgs.Fanout;
using Echo.Messages.Config.Responses;
using Echo.Messages.Enums;
using Echo.Messages.Tags;
using Echo.Messages.Tags.Fanout;
using Echo.Messages.Tags.Requests;
using Echo.Messages.Tags.Responses;
using Echo.MessageProcessor;
using Echo.MessageSerializerDeserializer;
using Echo.Tags.Requestor;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Echo.TagsSync
{
    /// <summary>
    /// One RabbitHandler serves both publishing and receiving; which role an instance plays depends
    /// only on the constructor used, since each constructor sets up a different subset of the
    /// fields.
    /// </summary>
    public class TagsSync : IDisposable
    {
        #region Event Handlers
        /// <summary>
        /// Event that is raised whenever TagsResponses are  added to a RabbitMQ Fanout exchange.
        /// </summary>
        public event EventHandler<Messages.Tags.EventArgs.TagsAddedEventArgs> TagsAddedEvent;
        /// <summary>
        /// Event that is raised whenever TagsResponses are  updated to a RabbitMQ Fanout exchange.
        /// </summary>
        public event EventHandler<Messages.Tags.EventArgs.TagsUpdatedEventArgs> TagsUpdatedEvent;
        /// <summary>
        /// Event that is raised whenever Tags are  deleted to a RabbitMQ Fanout exchange.
        /// </summary>
        public event EventHandler<Messages.Tags.EventArgs.TagsDeletedEventArgs> TagsDeletedEvent;
        /// <summary>
        /// Event that is raised whenever TagsNames are  updated to a RabbitMQ Fanout exchange.
        /// </summary>
        public event EventHandler<Messages.Tags.EventArgs.TagsNameUpdatedEventArgs> TagsNameUpdatedEvent;
        #endregion Event Handlers

        #region Members
        /// <summary>
        /// Holds the <see cref="RabbitHandler"/> instance
        /// </summary>
        private RabbitHandler _rabbitHandler;
        /// <summary>
        /// Holds the <see cref="TagsRequestor"/> instance
        /// </summary>
        private TagsRequestor _tagsRequestor;
        /// <summary>
        /// Holds the <see cref="RabbitMQConfigurationListener"/> instance
        /// </summary>
        private RabbitMQConfigurationListener _configurationListener;
        /// <summary>
        /// Holds the <see cref="IConfigurationRequestor"/> instance
        /// </summary>
        private IConfigurationRequestor _configurationRequestor;
        /// <summary>
        /// Holds the encrypted auth token used for communication
        /// </summary>
        private string _encryptedAuthToken;
        #endregion Members

        #region Constructor(s)
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="messageProcessor"></param>
        /// <param name="messageSerializerDeserializer"></param>
        public TagsSync(ITracer tracer, IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer, TagsRequestor tagsRequestor, RabbitMQConfigurationListener listener, IConfigurationRequestor configurationRequestor, string encryptedAuthToken)
        {
            // The handler is named after the runtime type. This constructor subscribes nothing on
            // it, so here it is used only to fan out messages and to trace.
            _rabbitHandler = new RabbitHandler(GetType().Name, tracer, messageProcessor, messageSerializerDeserializer);

            // Setup the tags Requestor used to call into new backend
            _tagsRequestor = tagsRequestor;

            _configurationListener = listener;
            // Each listener event is wired to a handler that reads the changed entity back and
            // rewrites its tags. Dispose removes these same nine subscriptions, so any handler
            // added here must also be removed there.
            _configurationListener.OnDeviceAddedEvent += _listener_OnDeviceAddedEvent;
            _configurationListener.OnDeviceDeletedEvent += _listener_OnDeviceDeletedEvent;
            _configurationListener.OnDeviceUpdatedEvent += _listener_OnDeviceUpdatedEvent;
            _configurationListener.OnDisplayArrayAddedEvent += _listener_OnDisplayArrayAddedEvent;
            _configurationListener.OnDisplayArrayDeletedEvent += _listener_OnDisplayArrayDeletedEvent;
            _configurationListener.OnDisplayArrayUpdatedEvent += _listener_OnDisplayArrayUpdatedEvent;
            _configurationListener.OnLayoutAddedEvent += _listener_OnLayoutAddedEvent;
            _configurationListener.OnLayoutDeletedEvent += _listener_OnLayoutDeletedEvent;
            _configurationListener.OnLayoutUpdatedEvent += _listener_OnLayoutUpdatedEvent;

            // Both fields must be set before the sync below, because SyncTags and every listener
            // handler read them.
            _configurationRequestor = configurationRequestor;
            _encryptedAuthToken = encryptedAuthToken;

            // The full sync runs synchronously inside the constructor, so construction waits until
            // the configuration and tag requests finish, and any exception they throw leaves the
            // constructor.
            SyncTags(_encryptedAuthToken);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TagsSync(IMessageProcessor messageProcessor, IMessageSerializerDeserializer messageSerializerDeserializer)
        {
            // No tracer is passed, and no listener or requestors are set, so this instance only
            // receives; the public SyncTags() relies on fields that only the other constructor
            // sets.
            _rabbitHandler = new RabbitHandler(GetType().Name, null, messageProcessor, messageSerializerDeserializer);
            // Each subscription is keyed by the namespace-qualified type name that Type.ToString
            // returns, and each routes to a handler that raises one public event.
            _rabbitHandler.Subscribe(typeof(TagsAdded).ToString(), OnTagsAdded);
            _rabbitHandler.Subscribe(typeof(TagsDeleted).ToString(), OnTagsDeleted);
            _rabbitHandler.Subscribe(typeof(TagsNameUpdated).ToString(), OnTagsNameUpdated);
            _rabbitHandler.Subscribe(typeof(TagsUpdated).ToString(), OnTagsUpdated);
        }
        #endregion Constructor(s)

        #region Event Handlers
        /// <summary>
        /// Re-reads the added device from configuration instead of using the event payload, then
        /// associates its system tags. Nothing is sent unless the lookup succeeds and returns a
        /// device list.
        /// </summary>
        private void _listener_OnDeviceAddedEvent(object sender, DeviceAddedArgs e)
        {
            GetDevicesByIDResponse response = _configurationRequestor.GetDevicesByID(_encryptedAuthToken, e.Added.ID);
            if (response?.Success == true)
            {
                if (response.Devices != null)
                {
                    // Devices are grouped by DeviceID and only the first of each group is kept, so
                    // a lookup that returns A, A, B builds tag entries for A and B only.
                    AssociateEntitiesWithTagsResponse associateResponse = _tagsRequestor.AssociateEntitiesWithTagsSync(OnDeviceAdded(response.Devices.GroupBy(d => d.DeviceID).Select(d => d.First()).ToList()));
                    // TagsUpdated is fanned out after every associate call. TagsAdded follows only
                    // when the tag service reports that new tags were created, so TagsAdded
                    // subscribers get a subset of these notifications.
                    _rabbitHandler.FanoutMessage(new TagsUpdated(associateResponse));
                    if (associateResponse.TagsAdded == true)
                    {
                        _rabbitHandler.FanoutMessage(new TagsAdded(associateResponse));
                    }
                }
            }
            else
            {
                // response may be null here, because the null check above sends a null response to
                // this branch.
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "_listener_OnDeviceAddedEvent", $"IConfigurationRequestor.GetDevicesByID resulted in Success of '{response?.Success}' and Message of '{response?.Message}'");
            }
        }
        /// <summary>
        /// Deletion uses the IDs carried by the event. OnDeviceDeleted looks devices up only to
        /// fill in the entity type, and TagsDeleted is fanned out with whatever response comes
        /// back.
        /// </summary>
        private void _listener_OnDeviceDeletedEvent(object sender, DeviceDeletedArgs e)
        {
            DeleteEntitiesTagsResponse response = _tagsRequestor.DeleteEntitiesTagsSync(OnDeviceDeleted(e.Deleted.DeletedDeviceList.Select(d => d.DeviceID).ToList()));
            _rabbitHandler.FanoutMessage(new TagsDeleted(response));
        }
        /// <summary>
        /// An update is applied as delete-then-recreate: the device's system tags are removed, then
        /// its current properties are associated again.
        /// </summary>
        private void _listener_OnDeviceUpdatedEvent(object sender, DeviceUpdatedArgs e)
        {
            GetDevicesByIDResponse response = _configurationRequestor.GetDevicesByID(_encryptedAuthToken, e.Updated.ID);
            if (response?.Success == true)
            {
                if (response.Devices != null)
                {
                    // The entity type is folded over every returned device, so the delete request
                    // names receivers, transmitters or both, as GetEntityType decides.
                    EntityTypeEnum entityType = EntityTypeEnum.None;
                    foreach (DeviceObject device in response.Devices)
                    {
                        GetEntityType(device, ref entityType);
                    }
                    // Remove all of the device's tags
                    DeleteSystemTagsResponse deleteResponse = _tagsRequestor.DeleteSystemTagsSync(new DeleteSystemTagsRequest(new List<string>() { e.Updated.ID }, entityType));
                    // The delete is fanned out before the associate call runs, so TagsDeleted is
                    // sent ahead of the TagsUpdated for the recreated tags.
                    _rabbitHandler.FanoutMessage(new TagsDeleted(deleteResponse));

                    // Recreate the new tags
                    AssociateEntitiesWithTagsResponse associateResponse = _tagsRequestor.AssociateEntitiesWithTagsSync(OnDeviceAdded(response.Devices.GroupBy(d => d.DeviceID).Select(d => d.First()).ToList()));
                    _rabbitHandler.FanoutMessage(new TagsUpdated(associateResponse));
                    if (associateResponse.TagsAdded == true)
                    {
                        _rabbitHandler.FanoutMessage(new TagsAdded(associateResponse));
                    }
                }
            }
            else
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "_listener_OnDeviceUpdatedEvent", "IConfigurationRequestor.GetDevicesByID resulted in Success of '{0}' and Message of '{1}'.  System Tags were not updated.", response?.Success, response?.Message);
            }
        }

        /// <summary>
        /// Adding a display array takes two lookups: the arrays by ID, then every device they
        /// reference, so that device names can become tags of the array.
        /// </summary>
        private void _listener_OnDisplayArrayAddedEvent(object sender, DisplayArrayAddedArgs e)
        {
            GetDisplayArrayByIDResponse displayArrayResponse = _configurationRequestor.GetDisplayArraysByID(_encryptedAuthToken, e.Added.ID);
            if (displayArrayResponse?.Success == true)
            {
                if (displayArrayResponse.DisplayArrays != null)
                {
                    // Device IDs from all returned arrays are flattened into one list for a single
                    // GetDevicesByID call.
                    GetDevicesByIDResponse deviceResponse = _configurationRequestor.GetDevicesByID(_encryptedAuthToken, displayArrayResponse.DisplayArrays.SelectMany(da => da.Devices).ToList().Select(d => d.DeviceID).ToList());
                    // A failed device lookup is only traced and processing goes on. If Devices is
                    // null, the array is tagged without device names.
                    if (!deviceResponse.Success)
                    {
                        _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SyncTags", "GetAllDevices failed with a message of {0}", deviceResponse.Message);
                    }
                    // Maps DeviceID to device name, keeping the first entry per ID so duplicate
                    // IDs cannot break ToDictionary. A missing configuration or name gives an
                    // empty string, which GetDisplayArrayPropertyValues later drops.
                    var deviceList = deviceResponse.Devices?.GroupBy(d => d.DeviceID)
                        .ToDictionary(d => d.First().DeviceID, d => d.First().Configuration?.DeviceName ?? string.Empty) ?? new Dictionary<string, string>();

                    // OnDisplayArrayAdded combines the arrays and the name map into one
                    // DisplayArray-typed associate request.
                    AssociateEntitiesWithTagsResponse associateResponse = _tagsRequestor.AssociateEntitiesWithTagsSync(OnDisplayArrayAdded(displayArrayResponse.DisplayArrays, deviceList));
                    _rabbitHandler.FanoutMessage(new TagsUpdated(associateResponse));
                    if (associateResponse.TagsAdded == true)
                    {
                        _rabbitHandler.FanoutMessage(new TagsAdded(associateResponse));
                    }
                }
            }
            else
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "_listener_OnDisplayArrayAddedEvent", "IConfigurationRequestor.GetDisplayArraysByID resulted in Success of '{0}' and Message of '{1}'.  System Tags were not updated.", displayArrayResponse?.Success, displayArrayResponse?.Message);
            }
        }
        /// <summary>
        /// Passes the event's ID straight into a DisplayArray-typed delete request; no
        /// configuration lookup is made.
        /// </summary>
        private void _listener_OnDisplayArrayDeletedEvent(object sender, DisplayArrayDeletedArgs e)
        {
            DeleteEntitiesTagsResponse response = _tagsRequestor.DeleteEntitiesTagsSync(OnDisplayArrayDeleted(e.Deleted.ID));
            _rabbitHandler.FanoutMessage(new TagsDeleted(response));
        }
        /// <summary>
        /// Makes the same two lookups as the added handler, then deletes and recreates the array's
        /// system tags.
        /// </summary>
        private void _listener_OnDisplayArrayUpdatedEvent(object sender, DisplayArrayUpdatedArgs e)
        {
            GetDisplayArrayByIDResponse displayArrayResponse = _configurationRequestor.GetDisplayArraysByID(_encryptedAuthToken, e.Updated.ID);
            if (displayArrayResponse?.Success == true)
            {
                if (displayArrayResponse.DisplayArrays != null)
                {
                    GetDevicesByIDResponse deviceResponse = _configurationRequestor.GetDevicesByID(_encryptedAuthToken, displayArrayResponse.DisplayArrays.SelectMany(da => da.Devices).ToList().Select(d => d.DeviceID).ToList());
                    if (!deviceResponse.Success)
                    {
                        _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SyncTags", "GetAllDevices failed with a message of {0}", deviceResponse.Message);
                    }
                    var deviceList = deviceResponse.Devices?.GroupBy(d => d.DeviceID)
                        .ToDictionary(d => d.First().DeviceID, d => d.First().Configuration?.DeviceName ?? string.Empty) ?? new Dictionary<string, string>();

                    // Remove all of the display's tags
                    DeleteSystemTagsResponse deleteResponse = _tagsRequestor.DeleteSystemTagsSync(new DeleteSystemTagsRequest(new List<string>() { e.Updated.ID }, EntityTypeEnum.DisplayArray));
                    // The delete names only the updated ID with a fixed DisplayArray type, and its
                    // response is fanned out before the tags are recreated.
                    _rabbitHandler.FanoutMessage(new TagsDeleted(deleteResponse));

                    // Recreate the new tags
                    AssociateEntitiesWithTagsResponse associateResponse = _tagsRequestor.AssociateEntitiesWithTagsSync(OnDisplayArrayAdded(displayArrayResponse.DisplayArrays, deviceList));
                    _rabbitHandler.FanoutMessage(new TagsUpdated(associateResponse));
                    if (associateResponse.TagsAdded == true)
                    {
                        _rabbitHandler.FanoutMessage(new TagsAdded(associateResponse));
                    }
                }
            }
            else
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "_listener_OnDisplayArrayUpdatedEvent", "IConfigurationRequestor.GetDisplayArraysByID resulted in Success of '{0}' and Message of '{1}'.  System Tags were not updated.", displayArrayResponse?.Success, displayArrayResponse?.Message);
            }
        }
        /// <summary>
        /// Layouts need a single lookup because their tags come only from their own SystemTag
        /// properties; OnLayoutAdded fixes the request type to Layout.
        /// </summary>
        private void _listener_OnLayoutAddedEvent(object sender, LayoutAddedArgs e)
        {
            GetLayoutsByIDResponse response = _configurationRequestor.GetLayoutsByID(_encryptedAuthToken, e.Added.ID);
            if (response?.Success == true)
            {
                if (response.Layouts != null)
                {
                    AssociateEntitiesWithTagsResponse associateResponse = _tagsRequestor.AssociateEntitiesWithTagsSync(OnLayoutAdded(response.Layouts));
                    _rabbitHandler.FanoutMessage(new TagsUpdated(associateResponse));
                    if (associateResponse.TagsAdded == true)
                    {
                        _rabbitHandler.FanoutMessage(new TagsAdded(associateResponse));
                    }
                }
            }
            else
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "_listener_OnLayoutAddedEvent", "IConfigurationRequestor.GetLayoutsByID resulted in Success of '{0}' and Message of '{1}'.  System Tags were not updated.", response?.Success, response?.Message);
            }
        }
        /// <summary>
        /// Builds a Layout-typed delete request from the event's ID without reading configuration.
        /// </summary>
        private void _listener_OnLayoutDeletedEvent(object sender, LayoutDeletedArgs e)
        {
            // Like the other delete handlers, this one announces a TagsDeleted message.
            DeleteEntitiesTagsResponse response = _tagsRequestor.DeleteEntitiesTagsSync(OnLayoutDeleted(e.Deleted.ID));
            _rabbitHandler.FanoutMessage(new TagsDeleted(response));
        }
        /// <summary>
        /// Follows the same delete-then-recreate order as the other update handlers, with the type
        /// fixed to Layout.
        /// </summary>
        private void _listener_OnLayoutUpdatedEvent(object sender, LayoutUpdatedArgs e)
        {
            GetLayoutsByIDResponse response = _configurationRequestor.GetLayoutsByID(_encryptedAuthToken, e.Updated.ID);
            if (response?.Success == true)
            {
                if (response.Layouts != null)
                {
                    // Remove all of the layouts's tags
                    DeleteSystemTagsResponse deleteResponse = _tagsRequestor.DeleteSystemTagsSync(new DeleteSystemTagsRequest(new List<string>() { e.Updated.ID }, EntityTypeEnum.Layout));
                    _rabbitHandler.FanoutMessage(new TagsDeleted(deleteResponse));

                    // Recreate the new tags
                    AssociateEntitiesWithTagsResponse associateResponse = _tagsRequestor.AssociateEntitiesWithTagsSync(OnLayoutAdded(response.Layouts));
                    _rabbitHandler.FanoutMessage(new TagsUpdated(associateResponse));
                    if (associateResponse.TagsAdded == true)
                    {
                        _rabbitHandler.FanoutMessage(new TagsAdded(associateResponse));
                    }
                }
            }
            else
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "_listener_OnLayoutUpdatedEvent", "IConfigurationRequestor.GetLayoutsByID resulted in Success of '{0}' and Message of '{1}'.  System Tags were not updated.", response?.Success, response?.Message);
            }
        }
        #endregion Event Handlers

        #region Rabbit Event Handlers
        /// <summary>
        /// Called when a <see cref="TagsAdded"/> message is received from the fanout exchange.
        /// <para>Raises the <see cref="TagsAddedEvent"/>.</para>
        /// </summary>
        /// <param name="tm">TransportMessage.</param>
        private void OnTagsAdded(TransportMessage tm)
        {
            // Deserializes the transport message into TagsAdded and forwards its TagsResponse.
            // When nothing is subscribed, the null-conditional call raises nothing.
            TagsAdded ta = _rabbitHandler.OnRequestResponse<TagsAdded>(tm);
            TagsAddedEvent?.Invoke(this, new Messages.Tags.EventArgs.TagsAddedEventArgs(ta.TagsResponse));
        }

        /// <summary>
        /// Called when a <see cref="TagsDeleted"/> message is received from the fanout exchange.
        /// <para>Raises the <see cref="TagsDeletedEvent"/>.</para>
        /// </summary>
        /// <param name="tm">TransportMessage.</param>
        private void OnTagsDeleted(TransportMessage tm)
        {
            // Deserializes into TagsDeleted and raises TagsDeletedEvent with its TagsResponse.
            TagsDeleted td = _rabbitHandler.OnRequestResponse<TagsDeleted>(tm);
            TagsDeletedEvent?.Invoke(this, new Messages.Tags.EventArgs.TagsDeletedEventArgs(td.TagsResponse));

        }
        /// <summary>
        /// Called when a <see cref="TagsNameUpdated"/> message is received from the fanout exchange.
        /// <para>Raises the <see cref="TagsNameUpdatedEvent"/>.</para>
        /// </summary>
        /// <param name="tm">TransportMessage.</param>
        private void OnTagsNameUpdated(TransportMessage tm)
        {
            // Unlike the other three messages, TagsNameUpdated carries its payload in Response
            // rather than TagsResponse.
            TagsNameUpdated tnu = _rabbitHandler.OnRequestResponse<TagsNameUpdated>(tm);
            TagsNameUpdatedEvent?.Invoke(this, new Messages.Tags.EventArgs.TagsNameUpdatedEventArgs(tnu.Response));
        }
        /// <summary>
        /// Called when a <see cref="TagsUpdated"/> message is received from the fanout exchange.
        /// <para>Raises the <see cref="TagsUpdatedEvent"/>.</para>
        /// </summary>
        /// <param name="tm">TransportMessage.</param>
        private void OnTagsUpdated(TransportMessage tm)
        {
            // Deserializes into TagsUpdated and raises TagsUpdatedEvent with its TagsResponse.
            TagsUpdated tu = _rabbitHandler.OnRequestResponse<TagsUpdated>(tm);
            TagsUpdatedEvent?.Invoke(this, new Messages.Tags.EventArgs.TagsUpdatedEventArgs(tu.TagsResponse));

        }
        #endregion Rabbit Event Handlers

        #region Sync Methods
        /// <summary>
        /// Builds one EntityTagsObject per device, with every tag flagged true, and folds each
        /// device into a shared entity type, so a mixed list yields Both. Unlike the full sync, a
        /// device with no tags is still sent, with an empty tag list.
        /// </summary>
        private AssociateEntitiesWithTagsRequest OnDeviceAdded(List<DeviceObject> deviceList)
        {
            EntityTypeEnum entityType = EntityTypeEnum.None;
            List<EntityTagsObject> entityTagsList = new List<EntityTagsObject>();
            foreach (var device in deviceList)
            {
                List<TagObject> tags = new List<TagObject>();
                foreach (var tag in GetPropertyValues(device))
                {
                    tags.Add(new TagObject(tag, true));
                }
                entityTagsList.Add(new EntityTagsObject(device.DeviceID, tags));
                GetEntityType(device, ref entityType);
            }

            return new AssociateEntitiesWithTagsRequest(entityTagsList, entityType);
        }
        /// <summary>
        /// Looks for the deleted IDs among all configured devices only to derive the entity type. A
        /// failed fetch or no matching device leaves the type as None, and the ID list is sent
        /// unchanged either way.
        /// </summary>
        private DeleteEntitiesTagsRequest OnDeviceDeleted(List<string> deviceIDList)
        {
            GetAllDevicesResponse response = _configurationRequestor.GetAllDevices(_encryptedAuthToken);
            EntityTypeEnum entityType = EntityTypeEnum.None;
            if (response.IsSuccess && response.Devices != null)
            {
                foreach (DeviceObject device in response.Devices)
                {
                    if (deviceIDList.Contains(device.DeviceID))
                    {
                        GetEntityType(device, ref entityType);
                    }
                }
            }

            return new DeleteEntitiesTagsRequest(deviceIDList, entityType);
        }
        /// <summary>
        /// Each array's ID becomes the entity ID. Its tags are its own SystemTag values plus the
        /// names of referenced devices found in the dictionary; arrays with no tags are still
        /// included.
        /// </summary>
        private AssociateEntitiesWithTagsRequest OnDisplayArrayAdded(List<DisplayArrayConfigurationObject> displayArrayList, Dictionary<string, string> devices)
        {
            List<EntityTagsObject> entityTagsList = new List<EntityTagsObject>();
            foreach (var displayArray in displayArrayList)
            {
                List<TagObject> tags = new List<TagObject>();
                foreach (var tag in GetDisplayArrayPropertyValues(displayArray, devices))
                {
                    tags.Add(new TagObject(tag, true));
                }
                entityTagsList.Add(new EntityTagsObject(displayArray.ID.ToString(), tags));
            }

            return new AssociateEntitiesWithTagsRequest(entityTagsList, EntityTypeEnum.DisplayArray);
        }
        /// <summary>
        /// Wraps the given IDs in a DisplayArray-typed delete request without any lookup.
        /// </summary>
        private DeleteEntitiesTagsRequest OnDisplayArrayDeleted(List<string> displayArrayIDList)
        {
            return new DeleteEntitiesTagsRequest(displayArrayIDList, EntityTypeEnum.DisplayArray);
        }
        /// <summary>
        /// Works like OnDisplayArrayAdded but uses plain property tags and a fixed Layout type.
        /// </summary>
        private AssociateEntitiesWithTagsRequest OnLayoutAdded(List<DisplayArrayLayoutObject> layoutList)
        {
            List<EntityTagsObject> entityTagsList = new List<EntityTagsObject>();
            foreach (var layout in layoutList)
            {
                List<TagObject> tags = new List<TagObject>();
                foreach (var tag in GetPropertyValues(layout))
                {
                    tags.Add(new TagObject(tag, true));
                }
                entityTagsList.Add(new EntityTagsObject(layout.ID.ToString(), tags));
            }

            return new AssociateEntitiesWithTagsRequest(entityTagsList, EntityTypeEnum.Layout);
        }
        /// <summary>
        /// Wraps the given IDs in a Layout-typed delete request without any lookup.
        /// </summary>
        private DeleteEntitiesTagsRequest OnLayoutDeleted(List<string> layoutIDList)
        {
            return new DeleteEntitiesTagsRequest(layoutIDList, EntityTypeEnum.Layout);
        }
        #endregion Sync Methods

        #region Sync System Tags
        /// <summary>
        /// Syncs Device, Display Array, and Layout tags with the tag service.
        /// </summary>
        public void SyncTags()
        {
            // Re-runs the full sync with the token captured at construction. It needs the
            // requestors that only the seven-argument constructor sets.
            SyncTags(_encryptedAuthToken);
        }

        /// <summary>
        /// Calls the tag requestor to Sync tags to the new tag backend.
        /// </summary>
        private void SyncTags(string encryptedAuthToken)
        {
            // The three fetches are independent. A failed or null response is traced and replaced
            // by an empty list, so the sync still runs with whatever the other fetches returned.
            GetAllDevicesResponse deviceListResponse = _configurationRequestor.GetAllDevices(encryptedAuthToken);
            if (deviceListResponse?.Success != true)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SyncTags", "GetAllDevices failed with a message of {0}", deviceListResponse?.Message);
            }
            var deviceList = deviceListResponse?.Devices ?? new List<DeviceObject>();

            GetAllDisplayArraysResponse displayArrayListResponse = _configurationRequestor.GetAllDisplayArrays(encryptedAuthToken);
            if (displayArrayListResponse?.Success != true)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SyncTags", "GetAllDisplayArrays failed with a message of {0}", displayArrayListResponse?.Message);
            }
            var displayArrayList = displayArrayListResponse?.DisplayArrays ?? new List<DisplayArrayConfigurationObject>();

            GetAllLayoutsResponse layoutListResponse = _configurationRequestor.GetAllLayouts(encryptedAuthToken);
            if (layoutListResponse?.Success != true)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SyncTags", "GetAllLayouts failed with a message of {0}", layoutListResponse?.Message);
            }
            var layoutList = layoutListResponse?.Layouts ?? new List<DisplayArrayLayoutObject>();

            // One request covers all three entity kinds, with SyncType Sync and the union of the
            // entity types found.
            SyncSystemTagsResponse response = _tagsRequestor.SyncSystemTagsSync(SyncTags(deviceList, displayArrayList, layoutList));
            // A non-success status is only traced; no exception is thrown and nothing is fanned
            // out for the full sync.
            if (response.Status != Messages.Responses.Response.Statuses.SUCCESS)
            {
                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "SyncTags",
                    "Failed to synchronize system generated tags with status of {0}, error of {1}, and message of {2}.", 
                    response.Status, response.Error.Error, response.Error.Message);
            }
        }

        /// <summary>
        /// Builds the full-sync request from the given lists without touching instance state.
        /// Entities that produce no tags are left out and add no type flag, so one connected
        /// receiver with tags plus one layout with tags gives the type Receiver | Layout.
        /// </summary>
        public static SyncSystemTagsRequest SyncTags(List<DeviceObject> deviceList, List<DisplayArrayConfigurationObject> displayArrayList, List<DisplayArrayLayoutObject> layoutList)
        {
            EntityTypeEnum entityTypes = EntityTypeEnum.None;
            List<EntityTagsObject> entityTagsList = new List<EntityTagsObject>();
            
            // Only devices whose DeviceState is CONNECTED take part. Unlike GetEntityType, this
            // method combines the flags with bitwise OR.
            foreach (var device in deviceList.Where(x => x.DeviceState == DeviceState.CONNECTED))
            {
                List<TagObject> tags = new List<TagObject>();
                foreach (var tag in GetPropertyValues(device))
                {
                    tags.Add(new TagObject(tag, true));
                }
                if (tags.Count > 0)
                {
                    entityTagsList.Add(new EntityTagsObject(device.DeviceID, tags));
                    if (device.IsReceiver)
                    {
                        entityTypes |= EntityTypeEnum.Receiver;
                    }
                    else
                    {
                        entityTypes |= EntityTypeEnum.Transmitter;
                    }
                }
            }

            foreach (var displayArray in displayArrayList)
            {
                // The ID-to-name map is rebuilt for every display array and covers all devices,
                // including those skipped above for not being connected.
                var DeviceList = deviceList.ToDictionary(d => d.DeviceID, d => d.Configuration?.DeviceName ?? string.Empty);
                List<TagObject> tags = new List<TagObject>();
                foreach (var tag in GetDisplayArrayPropertyValues(displayArray, DeviceList))
                {
                    tags.Add(new TagObject(tag, true));
                }
                if (tags.Count > 0)
                {
                    entityTagsList.Add(new EntityTagsObject(displayArray.ID.ToString(), tags));
                    entityTypes |= EntityTypeEnum.DisplayArray;
                }
            }
            foreach (var layout in layoutList)
            {
                List<TagObject> tags = new List<TagObject>();
                foreach (var tag in GetPropertyValues(layout))
                {
                    tags.Add(new TagObject(tag, true));
                }
                if (tags.Count > 0)
                {
                    entityTagsList.Add(new EntityTagsObject(layout.ID.ToString(), tags));
                    entityTypes |= EntityTypeEnum.Layout;
                }
            }

            return new SyncSystemTagsRequest(entityTagsList, SyncSystemTagsRequest.SyncTypeEnum.Sync, entityTypes);
        }

        /// <summary>
        /// Custom handler for display arrays.
        /// Takes a list of comma separated receiver IDs that are defined in the SystemTags attribute.
        /// Compares to what is provided to restrict the tags to only the receivers in the array.
        /// </summary>
        /// <param name="type">The object being reviewed.</param>
        /// <param name="devices">A dictionary of device IDs and values.</param>
        /// <returns></returns>
        private static List<string> GetDisplayArrayPropertyValues(object type, Dictionary<string, string> devices)
        {
            // Starts from the plain property tags, in which device references arrive as values
            // carrying the SystemTag_DeviceArrayObject_ prefix.
            var tags = GetPropertyValues(type);
            List<string> prependList = tags.Where(rl => rl.StartsWith("SystemTag_DeviceArrayObject_")).ToList();
            // Keeps only referenced IDs that exist in the dictionary. Example: tags Main and
            // SystemTag_DeviceArrayObject_abc, with devices abc→Left and xyz→Right, give the ID
            // list [abc].
            List<string> deviceList = devices.Select(d => d.Key).ToList().Intersect(prependList.Select(rd => rd.Replace("SystemTag_DeviceArrayObject_", string.Empty))).ToList();

            // The prefixed markers are removed so that they are never sent as tags themselves;
            // only the resolved names take their place.
            tags.RemoveAll(rl => rl.StartsWith("SystemTag_DeviceArrayObject_"));

            // Adds the names of the matched IDs, skipping empty ones, so the example above ends as
            // Main, Left.
            tags.AddRange(devices.Where(d => deviceList.Contains(d.Key) && !string.IsNullOrEmpty(d.Value)).Select(d => d.Value).ToList());

            // Distinct drops a device name that equals one of the array's own tags.
            return tags.Distinct().ToList();
        }

        /// <summary>
        /// Gets the property values for the attributes associated with system tags.
        /// </summary>
        /// <param name="type">The type to pull the properties from.</param>
        /// <returns></returns>
        private static List<string> GetPropertyValues(object type)
        {
            // Walks the object by reflection, collecting the text of properties marked with
            // SystemTagAttribute and recursing into collections and nested objects. A null object
            // yields an empty list.
            List<string> tags = new List<string>();

            List<PropertyInfo> propertyList = type?.GetType().GetProperties().Where(prop => prop.IsDefined(typeof(SystemTagAttribute), false))?.ToList() ?? new List<PropertyInfo>();
            foreach (var property in propertyList)
            {
                // Any generic property type is treated as a list and cast to IList, and each
                // element is walked as an object of its own.
                if (property.PropertyType.IsGenericType)
                {
                    // If'IsGenericType == true' then we have a list of items or enumerable.
                    // This means that we need to recursively call back into this to deal with the items in the list.
                    foreach (var propObject in (System.Collections.IList)property.GetValue(type))
                    {
                        tags.AddRange(GetPropertyValues(propObject));
                    }
                }
                else
                {
                    var att = (SystemTagAttribute)property.GetCustomAttribute(typeof(SystemTagAttribute));
                    // Core-library types such as string, int, bool or Guid become text directly.
                    // Empty text and the text 0 are skipped, so an int of 0 adds nothing but a
                    // bool false adds False.
                    if (property.PropertyType.Module == typeof(object).Module) // <---Any basic type is in the core library's module
                    {
                        string tag = property.GetValue(type)?.ToString() ?? string.Empty;
                        if (!string.IsNullOrEmpty(tag) && tag != "0")
                        {
                            // The DeviceArrayObject instruction puts a marker prefix before the
                            // value, which GetDisplayArrayPropertyValues later replaces with a
                            // device name.
                            tags.Add(string.Format("{0}{1}", (att.SpecialInstructions == "DeviceArrayObject" ? "SystemTag_DeviceArrayObject_" : string.Empty), tag));
                        }
                    }
                    else if (property.PropertyType.IsEnum)
                    {
                        // Enum ToString returns the member name when one exists, so a zero value
                        // is skipped only when the enum has no member named for zero.
                        string tag = property.GetValue(type)?.ToString() ?? string.Empty;
                        if (!string.IsNullOrEmpty(tag) && tag != "0")
                        {
                            // A VIC value is expanded by VICHelper.FromVIC into three tags, its
                            // height, width and frame rate, instead of its name.
                            if (att.SpecialInstructions == "VIC")
                            {
                                var vic = VICHelper.FromVIC((VIC)property.GetValue(type));
                                tags.Add(vic.Height.ToString());
                                tags.Add(vic.Width.ToString());
                                tags.Add(vic.FrameRate.ToString());
                            }
                            else
                            {
                                tags.Add(tag);
                            }
                        }
                    }
                    else
                    {
                        // Any other type is walked recursively, so its own SystemTag properties
                        // are collected too.
                        tags.AddRange(GetPropertyValues(property.GetValue(type)));
                    }
                }
            }
            // Duplicates are removed at every level of recursion, so a value found in two nested
            // objects appears once.
            tags = tags.Distinct().ToList();

            return tags;
        }

        /// <summary>
        /// Folds one device into the accumulated type: once the value is Receiver, a transmitter
        /// turns it into Both, and once it is Transmitter, a receiver does the same. Called in a
        /// loop, this lets a mixed device list produce Both.
        /// </summary>
        private void GetEntityType(DeviceObject device, ref EntityTypeEnum entityType)
        {
            if(device.IsReceiver)
            {
                if (entityType.HasFlag(EntityTypeEnum.Transmitter))
                {
                    entityType = EntityTypeEnum.Both;
                }
                else
                {
                    entityType = EntityTypeEnum.Receiver;
                }
            }
            else
            {
                if (entityType.HasFlag(EntityTypeEnum.Receiver))
                {
                    entityType = EntityTypeEnum.Both;
                }
                else
                {
                    entityType = EntityTypeEnum.Transmitter;
                }
            }
        }
        #endregion Sync System Tags

        #region IDisposable Support

        /// <summary>
        /// Releases the held objects only on the Dispose() path, and only once. Each field is
        /// null-checked because the two-argument constructor leaves all but the RabbitHandler
        /// unset. The injected requestors and listener are disposed here as well, so the caller
        /// must not use them afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_tagsRequestor != null)
                    {
                        _tagsRequestor.Dispose();
                        _tagsRequestor = null;
                    }

                    if (_configurationListener != null)
                    {
                        // Handlers are removed before the listener is disposed, so the listener no
                        // longer holds references to this object.
                        _configurationListener.OnDeviceAddedEvent -= _listener_OnDeviceAddedEvent;
                        _configurationListener.OnDeviceDeletedEvent -= _listener_OnDeviceDeletedEvent;
                        _configurationListener.OnDeviceUpdatedEvent -= _listener_OnDeviceUpdatedEvent;
                        _configurationListener.OnDisplayArrayAddedEvent -= _listener_OnDisplayArrayAddedEvent;
                        _configurationListener.OnDisplayArrayDeletedEvent -= _listener_OnDisplayArrayDeletedEvent;
                        _configurationListener.OnDisplayArrayUpdatedEvent -= _listener_OnDisplayArrayUpdatedEvent;
                        _configurationListener.OnLayoutAddedEvent -= _listener_OnLayoutAddedEvent;
                        _configurationListener.OnLayoutDeletedEvent -= _listener_OnLayoutDeletedEvent;
                        _configurationListener.OnLayoutUpdatedEvent -= _listener_OnLayoutUpdatedEvent;

                        _configurationListener.Dispose();
                        _configurationListener = null;
                    }

                    if (_configurationRequestor != null)
                    {
                        _configurationRequestor.Dispose();
                        _configurationRequestor = null;
                    }

                    if (_rabbitHandler != null)
                    {
                        _rabbitHandler.Dispose();
                        _rabbitHandler = null;
                    }
                }

                // Marks the instance as disposed, so repeated calls do nothing.
                disposedValue = true;
            }
        }

        private bool disposedValue = false;

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
