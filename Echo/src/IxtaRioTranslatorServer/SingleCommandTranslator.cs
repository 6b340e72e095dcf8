/*
 * Bridges a device control API, reached through messageProcessorIxtario, and a RabbitMQ-side bus,
 * reached through RabbitHandler. For most bus request types the request is re-serialized for the
 * API and sent with a 30 second timeout. The reply is then serialized back and returned on the
 * original transport message. Construction subscribes the handlers, runs five blocking startup
 * requests (throwing if any fails) and only then starts a 5 second timer. API NOTIFICATION batches
 * are throttled per event type and device, then turned into result completion requests whose
 * RequestIDs are remembered; replies whose integer correlation ID matches one are fanned out and
 * passed to the configuration requestor. Successful device information replies are cached by
 * lower-cased device ID, so start, stop, join, video and information requests can be answered from
 * the cache.
 */
using Echo.Messages;
using Echo.Messages.IxtaRio.Requests;
using Echo.Messages.IxtaRio.Responses;
using Echo.Messages.Enums;
using Echo.Messages.Interprocess.Requests;
using Echo.Messages.Interprocess.Responses;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.Utilities;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace Echo.IxtaRioTranslatorServer
{
    /// <summary>
    /// Disposes the RabbitHandler it creates, and also the configuration requestor and API message
    /// processor passed to its constructor, so callers must not reuse those two after Dispose.
    /// </summary>
    public class SingleCommandTranslator : IDisposable
    {
        /// <summary>
        /// Set once Dispose(bool) has run by either path; any later call returns at once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Created by the constructor from the RabbitMQ tracer, processor and serializer; every bus
        /// subscription, reply, trace and fan-out in this class goes through it.
        /// </summary>
        private RabbitHandler _rabbitHandler;
        /// <summary>
        /// Queue name of the RabbitMQ request processor, used as the replyTo of the blocking
        /// startup and quit requests in DoIxtaRioRequest.
        /// </summary>
        private readonly string _rabbitQueueName;
        /// <summary>
        /// Channel to the device API: requests go out through Request, and unsolicited event
        /// batches arrive through its NOTIFICATION subscription.
        /// </summary>
        private MessageProcessor.IMessageProcessor messageProcessorIxtario;
        /// <summary>
        /// Bus-side serializer: ContinueWithResponse uses it to write API replies into the original
        /// request's JSON, and DoIxtaRioRequest uses it to read startup replies.
        /// </summary>
        private MessageSerializerDeserializer.IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ;
        /// <summary>
        /// API-side serializer: it writes every outgoing API request and reads event batches and
        /// forwarded replies in DeserializeResponse.
        /// </summary>
        private MessageSerializerDeserializer.IMessageSerializerDeserializer messageSerializerDeserializerIxtario;
        /// <summary>
        /// Receives DeviceConnected, CreateDevice and UpdateDevice calls when tracked device events
        /// complete; it is disposed and nulled in Dispose.
        /// </summary>
        private Configuration.IConfigurationRequestor configurationSender;
        // key = requestID of the result completion request, value = event type associated with request
        private ConcurrentDictionary<int, EventTypes> requestsForSettingsChangedStatus;
        /// <summary>
        /// Throttle pool keyed by "EventType|DeviceID", for example "SETTINGS_CHANGED|dev1".
        /// OnEventsResponse adds entries and each timer tick empties the whole pool, both under
        /// _bag_lock.
        /// </summary>
        private ConcurrentDictionary<string, EventPool> _dictEventPool;
        // key = deviceID, value = devices reference
        private ConcurrentDictionary<string, DeviceOrDeviceGroupInformationResponse> _deviceObjects;
        /// <summary>
        /// Passed unchanged to every configurationSender call.
        /// </summary>
        private string encryptedAuthToken;
        /// <summary>
        /// Used only to ask the controller whether the configuration server has started.
        /// </summary>
        private Interprocess.Requestor.Requestor _interprocessRequestor;
        /// <summary>
        /// Latches to true once a controller status lists an app with ID "configuration" in STARTED
        /// state and is never reset, so the status check stops running from then on. While it is
        /// false, event batches and tracked device completions are dropped.
        /// </summary>
        private bool _configServerReady;
        /// <summary>
        /// Guards _dictEventPool, so the timer's replay-and-clear and the per-event checks in
        /// OnEventsResponse never interleave.
        /// </summary>
        private readonly object _bag_lock = new object();
        /// <summary>
        /// Fires every 5 seconds on a thread-pool thread once the constructor has finished its
        /// startup requests; it is stopped and disposed in Dispose.
        /// </summary>
        System.Timers.Timer _devicesEventCheckTimer;
        /// <summary>
        /// State kept for one event type and device pair during its 5 second throttle window.
        /// </summary>
        private class EventPool
        {
            /// <summary>
            /// Time the pair was first seen in the current window; repeats do not update it, so the
            /// window is measured from the first event.
            /// </summary>
            public DateTime LastRan;
            /// <summary>
            /// Latest event seen for the pair; a repeat within the window overwrites it, so only
            /// the newest one is replayed.
            /// </summary>
            public EventObject Event;
            /// <summary>
            /// Starts false because the first event was already sent on arrival and must not be
            /// replayed; it is set to true when a repeat is held back.
            /// </summary>
            public bool NeedToProcess;

            public EventPool(DateTime dateTime, EventObject eventObject)
            {
                LastRan = dateTime;
                Event = eventObject;
                NeedToProcess = false;

            }
        }

        #region Constructor/Destructor
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) only marks the object disposed and touches no other
        /// object.
        /// </summary>
        ~SingleCommandTranslator()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Prevents a second Dispose from sending another quit and calling into members that
            // are already nulled.
            if (_disposed) return;
            if (disposing)
            {
                // The timer is stopped first, so no replay tick runs while the processors below
                // are being disposed.
                if (_devicesEventCheckTimer != null)
                {
                    _devicesEventCheckTimer.Stop();
                    _devicesEventCheckTimer.Dispose();
                }

                try
                {
                    // Blocks for up to the 30 second request timeout while the API answers.
                    DoQuitRequest(messageProcessorIxtario);
                }
                catch (Exception ex)
                {
                    // Only the message is traced and the exception is not rethrown, so the
                    // requestor, processor and handler below are still disposed.
                    _rabbitHandler?.Trace(RabbitHandler.TraceType.Error, GetType().Name, nameof(Dispose), ex.Message);
                }
                configurationSender.Dispose();
                configurationSender = null;
                // The API processor is disposed only after the quit request, which needs it, has
                // finished.
                messageProcessorIxtario.Dispose();
                messageProcessorIxtario = null;

                if (_rabbitHandler != null)
                {
                    _rabbitHandler.Dispose();
                    _rabbitHandler = null;
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// Builds the RabbitHandler, then brings the API into the state the handlers rely on. The
        /// five startup requests block one after another, and any failure throws before the timer
        /// is created.
        /// </summary>
        public SingleCommandTranslator(Tracing.ITracer tracerRabbitMQ,
                                       MessageProcessor.IMessageProcessor messageProcessorRabbitMQRequests,
                                       MessageProcessor.IMessageProcessor messageProcessorIxtario,
                                       MessageSerializerDeserializer.IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ,
                                       MessageSerializerDeserializer.IMessageSerializerDeserializer messageSerializerDeserializerIxtario,
                                       Configuration.IConfigurationRequestor configurationSender,
                                       Interprocess.Requestor.Requestor interProcessRequestor,
                                       string encryptedAuthToken)
        {
            _rabbitHandler = new RabbitHandler(GetType().Name, tracerRabbitMQ, messageProcessorRabbitMQRequests, messageSerializerDeserializerRabbitMQ);
            _rabbitQueueName = messageProcessorRabbitMQRequests.QueueName;
            _interprocessRequestor = interProcessRequestor;

            this.messageSerializerDeserializerIxtario = messageSerializerDeserializerIxtario;
            this.messageSerializerDeserializerRabbitMQ = messageSerializerDeserializerRabbitMQ;
            this.messageProcessorIxtario = messageProcessorIxtario;

            this.configurationSender = configurationSender;
            this.encryptedAuthToken = encryptedAuthToken;
            // All three maps start empty; the device cache is filled only from successful live API
            // replies.
            requestsForSettingsChangedStatus = new ConcurrentDictionary<int, EventTypes>();
            _dictEventPool = new ConcurrentDictionary<string, SingleCommandTranslator.EventPool>();
            _deviceObjects = new ConcurrentDictionary<string, DeviceOrDeviceGroupInformationResponse>();

            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, nameof(SingleCommandTranslator), nameof(SubscribeToRequests));
            // Registers every bus handler and the API NOTIFICATION handler before any startup
            // request is sent.
            SubscribeToRequests();
            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, nameof(SingleCommandTranslator), "Done with SubscribeToRequests");
            // Each Do... call below blocks on DoIxtaRioRequest, so construction can wait up to 30
            // seconds per request when the API does not answer.
            if (DoMinimumAPIRequireRequest(messageProcessorIxtario) == false)
            {
                throw new Exception("Require request has failed!");
            }
            if (DoMinimumMultiviewRequireRequest(messageProcessorIxtario) == false)
            {
                throw new Exception("Multiview Require request has failed!");
            }
            if (DoModeAsyncRequest(true, messageProcessorIxtario) == false)
            {
                throw new Exception("Mode async request has failed!");
            }
            if (DoModeSplitHDMIAudioRequest(true, messageProcessorIxtario) == false)
            {
                throw new Exception("Mode split hdmi audio request has failed!");
            }
            // RS232 filtering is requested off, passing false through to ModeFilterRS232Request.
            if (DoModeRS232FilterRequest(false, messageProcessorIxtario) == false)
            {
                throw new Exception("Mode filter RS232 request has failed!");
            }

            // Interval in milliseconds; 5000.0 matches the 5 second throttle window checked in
            // OnEventsResponse.
            _devicesEventCheckTimer = new System.Timers.Timer(5000.0);
            _devicesEventCheckTimer.Elapsed += OnDeviceEventCheckTimer;
            // AutoReset makes the timer repeat. It is enabled last, so no tick can fire before the
            // Elapsed handler is attached.
            _devicesEventCheckTimer.AutoReset = true;
            _devicesEventCheckTimer.Enabled = true;
            
        }

        /// <summary>
        /// Replays held-back events: each pool entry marked NeedToProcess is sent once more through
        /// HandleDeviceEvents with its latest event, and then the whole pool is cleared so the next
        /// event for any pair opens a new window. Example: events for "SETTINGS_CHANGED|dev1" at 0
        /// s and 2 s send the first one at once and the second one at the next tick.
        /// </summary>
        private void OnDeviceEventCheckTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock(_bag_lock)
            {
                // The filter is evaluated lazily during the loop. The lock keeps OnEventsResponse
                // from changing NeedToProcess meanwhile, and the HandleDeviceEvents sends also run
                // while the lock is held.
                foreach(var item in _dictEventPool.Where(x => x.Value.NeedToProcess == true))
                {
                    _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, GetType().Name, nameof(SingleCommandTranslator), "DeviceEventCheckTimer - " + item.Key);
                    // reprocess
                    HandleDeviceEvents(item.Value.Event);
                }
                // Clearing also drops entries that never saw a repeat, so every pair's window
                // lasts at most until the next tick.
                _dictEventPool.Clear();
            }
        }

        /// <summary>
        /// Startup check that the API module named here is available at least at the given version.
        /// </summary>
        private bool DoMinimumAPIRequireRequest(MessageProcessor.IMessageProcessor messageProcessor)
        {
            return DoRequireRequest("blueriver_api", "2.18.0.0", messageProcessor);
        }

        private bool DoMinimumMultiviewRequireRequest(MessageProcessor.IMessageProcessor messageProcessor)
        {
            // Second startup check, for the multiview module; both checks must succeed before any
            // mode is set.
            return DoRequireRequest("multiview", "1.1.0", messageProcessor);
        }

        /// <summary>
        /// Sends quit to the API and blocks for the reply; it is used only by Dispose.
        /// </summary>
        private bool DoQuitRequest(MessageProcessor.IMessageProcessor messageProcessor)
        {
            QuitRequest quitRequest = new QuitRequest();
            return DoIxtaRioRequest<QuitRequest, QuitResponse>(quitRequest, messageProcessor).Status == Response.Statuses.SUCCESS;
        }

        /// <summary>
        /// For Responses where the RequestType is Events don't use this function
        /// Returns the deserialized response, or the default value when the response
        /// could not be deserialized or was not successful
        /// </summary>
        /// <typeparam name="InRequest"></typeparam>
        /// <typeparam name="OutResponse"></typeparam>
        private OutResponse DoIxtaRioRequest<InRequest, OutResponse>(InRequest incomingRequest, MessageProcessor.IMessageProcessor messageProcessor)
        {
            // Synchronous request path used at startup and on quit. It serializes with the API
            // serializer and sends with the request type name as both type and print correlation,
            // the bus queue as replyTo, no delay and a 30000 ms timeout. It then blocks the
            // calling thread on the continuation's result.
            string msgInRequest = string.Empty;
            messageSerializerDeserializerIxtario.Serialize(incomingRequest, out msgInRequest);

            Task<OutResponse> resultTask = messageProcessor.Request(typeof(InRequest).ToString(), //requestType
                                                                                     msgInRequest, // outgoing json
                                                                                     typeof(InRequest).ToString(), //correlate incoming printed json to outgoing
                                                                                     _rabbitQueueName, //replyTo
                                                                                     string.Empty,//correlationId - not used, we need list so send here to print that list
                                                                                     0,
                                                                                     30000.0 // 30 second time out for response from appotovision
                                                                                 )
                            .ContinueWith<OutResponse>(requestTask =>
                            {
                                // Reading Result inside the continuation does not wait, since the
                                // request task has already finished. If that task faulted, this
                                // throws, and the exception surfaces from resultTask.Result below
                                // wrapped in an AggregateException.
                                MessageProcessor.TransportMessage messageFromIxtaRio = requestTask.Result;

                                OutResponse result = default(OutResponse);
                                // The reply is read with the bus serializer, not with the API
                                // serializer used to write the request.
                                messageSerializerDeserializerRabbitMQ.Deserialize(messageFromIxtaRio.JSON, out result);

                                // A reply that cannot be deserialized yields the default value
                                // rather than an exception.
                                if (result == null)
                                    return default(OutResponse);

                                Response response = result as Response;
                                // Any status other than SUCCESS is traced with the response's
                                // error message and turned into the default value, so a
                                // non-default result is always a successful reply.
                                if (response.Status != Response.Statuses.SUCCESS)
                                {
                                    // theses aren't ResultCompleteRequests so not sending a generic 
                                    _rabbitHandler.Trace(RabbitHandler.TraceType.Error, GetType().Name, nameof(DoIxtaRioRequest), response.Error.Message);
                                    return default(OutResponse);
                                }

                                return result;
                            });
            
            // Blocks until the reply arrives or the 30 second timeout ends the request task.
            return resultTask.Result;
        }

        /// <summary>
        /// start you AV app using "bin/v:/blueriver/blueriver_api start"
        /// </summary>
        private bool DoRequireRequest(string moduleName, string version, MessageProcessor.IMessageProcessor messageProcessor)
        {
            // Returns true only when the API answers the require request with SUCCESS.
            RequireRequest requireRequest = new RequireRequest(moduleName, version);
            return DoIxtaRioRequest<RequireRequest, RequireResponse>(requireRequest, messageProcessor).Status == Response.Statuses.SUCCESS;
        }

        private bool DoModeAsyncRequest(bool async, MessageProcessor.IMessageProcessor messageProcessor)
        {
            ModeAsyncRequest modeAsyncRequest = new ModeAsyncRequest(true);
            return DoIxtaRioRequest<ModeAsyncRequest, Response>(modeAsyncRequest, messageProcessor).Status == Response.Statuses.SUCCESS;
        }

        private bool DoModeSplitHDMIAudioRequest(bool split, MessageProcessor.IMessageProcessor messageProcessor)
        {
            ModeSplitHDMIAudioRequest modeSplitHDMIAudioRequest = new ModeSplitHDMIAudioRequest(true);
            return DoIxtaRioRequest<ModeSplitHDMIAudioRequest, Response>(modeSplitHDMIAudioRequest, messageProcessor).Status == Response.Statuses.SUCCESS;
        }

        private bool DoModeRS232FilterRequest(bool filter, MessageProcessor.IMessageProcessor messageProcessor)
        {
            ModeFilterRS232Request modeFilterRS232Request = new ModeFilterRS232Request(filter);
            return DoIxtaRioRequest<ModeFilterRS232Request, Response>(modeFilterRS232Request, messageProcessor).Status == Response.Statuses.SUCCESS;
        }
        #endregion

        #region Establish RabbitHandler Notification Handlers for each API request
        /// <summary>
        /// Keys every bus subscription by the full type name from Type.ToString(). This is the same
        /// form DoIxtaRioRequest uses as its request type and that result completion requests carry
        /// as their reply type name.
        /// </summary>
        private void SubscribeToRequests()
        {
            _rabbitHandler.Subscribe(typeof(DeviceOrDeviceGroupInformationRequest).ToString(), OnDeviceOrDeviceGroupInformationRequest);
            _rabbitHandler.Subscribe(typeof(EventsRequest).ToString(), OnEventsRequest);
            _rabbitHandler.Subscribe(typeof(JoinRequest).ToString(), OnJoinRequest);
            _rabbitHandler.Subscribe(typeof(LayoutCreateRequest).ToString(), OnLayoutCreateRequest);
            _rabbitHandler.Subscribe(typeof(LayoutDeleteRequest).ToString(), OnLayoutDeleteRequest);
            _rabbitHandler.Subscribe(typeof(LayoutDescribeRequest).ToString(), OnLayoutDescribeRequest);
            _rabbitHandler.Subscribe(typeof(LayoutSurfaceRequest).ToString(), OnLayoutSurfaceRequest);
            _rabbitHandler.Subscribe(typeof(LayoutTableRequest).ToString(), OnLayoutTableRequest);
            _rabbitHandler.Subscribe(typeof(LayoutWindowRequest).ToString(), OnLayoutWindowRequest);
            _rabbitHandler.Subscribe(typeof(LeaveRequest).ToString(), OnLeaveRequest);
            _rabbitHandler.Subscribe(typeof(ListFirmwareRequest).ToString(), OnListFirmwareRequest);
            _rabbitHandler.Subscribe(typeof(ListLayoutRequest).ToString(), OnListLayoutRequest);
            _rabbitHandler.Subscribe(typeof(ListMulticastRequest).ToString(), OnListMulticastRequest);
            _rabbitHandler.Subscribe(typeof(ModeAsyncRequest).ToString(), OnModeAsyncRequest);
            _rabbitHandler.Subscribe(typeof(ModeFilterRS232Request).ToString(), OnModeFilterRS232Request);
            _rabbitHandler.Subscribe(typeof(ModeHumanRequest).ToString(), OnModeHumanRequest);
            _rabbitHandler.Subscribe(typeof(ModeSplitHDMIAudioRequest).ToString(), OnModeSplitHDMIAudioRequest);
            _rabbitHandler.Subscribe(typeof(QuitRequest).ToString(), OnQuitRequest);
            _rabbitHandler.Subscribe(typeof(RebootRequest).ToString(), OnRebootRequest);
            _rabbitHandler.Subscribe(typeof(RequireRequest).ToString(), OnRequireRequest);
            _rabbitHandler.Subscribe(typeof(ResultCompletionSettingsChangedRequest).ToString(), OnResultCompletionSettingsChangedRequest);
            _rabbitHandler.Subscribe(typeof(ResultCompletionSendInfraredRequest).ToString(), OnResultCompletionSendInfraredRequest);
            _rabbitHandler.Subscribe(typeof(ResultCompletionSendRS232Request).ToString(), OnResultCompletionSendRS232Request);
            _rabbitHandler.Subscribe(typeof(ResultCompletionSendFirmwareUpdateProgressRequest).ToString(), OnResultCompletionSendFirmwareUpdateProgressRequest);
            _rabbitHandler.Subscribe(typeof(SendInfraredRequest).ToString(), OnSendInfraredRequest);
            _rabbitHandler.Subscribe(typeof(SendRS232Request).ToString(), OnSendRS232Request);
            _rabbitHandler.Subscribe(typeof(SetEDIDRequest).ToString(), OnSetEDIDRequest);
            _rabbitHandler.Subscribe(typeof(SetGPIORequest).ToString(), OnSetGPIORequest);
            _rabbitHandler.Subscribe(typeof(SetIPRequest).ToString(), OnSetIPRequest);
            _rabbitHandler.Subscribe(typeof(SetMultiviewRequest).ToString(), OnSetMultiviewRequest);
            _rabbitHandler.Subscribe(typeof(SetScalerRequest).ToString(), OnSetScalerRequest);
            _rabbitHandler.Subscribe(typeof(SetPropertyRequest).ToString(), OnSetPropertyRequest);
            _rabbitHandler.Subscribe(typeof(SetVideoFastswitchRequest).ToString(), OnSetVideoFastswitchRequest);
            _rabbitHandler.Subscribe(typeof(SetVideoGenlockRequest).ToString(), OnSetVideoGenlockRequest);
            _rabbitHandler.Subscribe(typeof(SetVideoGenlockScalingRequest).ToString(), OnSetVideoGenlockScalingRequest);
            _rabbitHandler.Subscribe(typeof(SetVideoWallRequest).ToString(), OnSetVideoWallRequest);
            _rabbitHandler.Subscribe(typeof(StartRequest).ToString(), OnStartRequest);
            _rabbitHandler.Subscribe(typeof(StopRequest).ToString(), OnStopRequest);
            // StopMulticastIfNoReceiversRequest is routed to OnStopMulticastRequest, which never
            // forwards it to the API.
            _rabbitHandler.Subscribe(typeof(StopMulticastIfNoReceiversRequest).ToString(), OnStopMulticastRequest);
            _rabbitHandler.Subscribe(typeof(SwitchRequest).ToString(), OnSwitchRequest);
            _rabbitHandler.Subscribe(typeof(TestMemoryRequest).ToString(), OnTestMemoryRequest);
            _rabbitHandler.Subscribe(typeof(UpdateFirmwareRequest).ToString(), OnUpdateFirmwareRequest);
            _rabbitHandler.Subscribe(typeof(VersionRequest).ToString(), OnVersionRequest);
            _rabbitHandler.Subscribe(typeof(FactoryResetRequest).ToString(), OnFactoryResetRequest);
            _rabbitHandler.Subscribe(typeof(IsSubscribedRequest).ToString(), OnIsSubscribedRequest);
            // The API side has one subscription: every message tagged NOTIFICATION goes to
            // OnEventsResponse.
            messageProcessorIxtario.Subscribe("NOTIFICATION", OnEventsResponse);
        }

        /// <summary>
        /// Answers from the cache only. The reply starts as ERROR with -1 and becomes SUCCESS when
        /// IsSubscribed finds the destination already streaming the source, so uncached devices
        /// always get ERROR without any API call.
        /// </summary>
        private void OnIsSubscribedRequest(MessageProcessor.TransportMessage obj)
        {
            IsSubscribedRequest incomingRequest = _rabbitHandler.OnRequestResponse<IsSubscribedRequest>(obj);
            DeviceOrDeviceGroupInformationResponse incomingResponse = null;

            Response response = new Response(Response.Statuses.ERROR, -1);
            if (IsSubscribed(incomingRequest.JoinRequest, out incomingResponse))
            {
                response.Status = Response.Statuses.SUCCESS;
            }

            // The reply goes straight out through RabbitHandler and bypasses ContinueWithResponse
            // and its correlation handling.
            _rabbitHandler.SendResponse(response, obj);

        }

        /// <summary>
        /// 1) Send result completion request so RabbitMQ web logic can update cached db object
        ///     - Note: we are not explicitly requesting device information back from API, but API sends it back because we subscribed
        ///     to get notifications (which we can know because we are setting settingsChanged -> Result complete -> Device Information)
        // 2) Store request RequestID - to key on so that when response comes we can send result complete request
        // Need to keep raboitHandler and deviceInformation object from API and return when resultCompleteRequest returns
        /// </summary>
        /// <param name="eventObj"></param>
        private void HandleDeviceEvents(EventObject eventObj)
        {
            // Wraps a device event in a result completion request that carries the event's
            // RequestID and type and names DeviceOrDeviceGroupInformationResponse as the wanted
            // reply. The tracking entry is written before sending, keyed by the same RequestID
            // that becomes the correlation ID. ContinueWithResponse can then find the event type
            // when a reply with that integer correlation ID arrives. A repeated RequestID
            // overwrites the earlier event type.
            ResultCompletionSettingsChangedRequest request = new ResultCompletionSettingsChangedRequest(eventObj.RequestID.Value, typeof(DeviceOrDeviceGroupInformationResponse).ToString(), eventObj.EventType);
            // ensuring we only track Request
            requestsForSettingsChangedStatus[eventObj.RequestID.Value] = eventObj.EventType;
            _rabbitHandler.SendResponse(request, string.Empty, request.RequestID.ToString());
        }

        /// <summary>
        /// Handles API notification batches. The configuration readiness check runs synchronously
        /// on the notifying thread; the rest of the work runs on a thread-pool task, so that thread
        /// is released quickly.
        /// </summary>
        private void OnEventsResponse(MessageProcessor.TransportMessage tm)
        {
            if (_configServerReady == false)
            {
                // Blocking interprocess call; a null reply or a null ControllerInfo leaves the
                // flag false.
                GetControllerStatusResponse ecsr = _interprocessRequestor.GetControllerStatusSync(new GetControllerStatusRequest());
                if (ecsr != null)
                {
                    if (ecsr.ControllerInfo != null)
                    {
                        _configServerReady = ecsr.ControllerInfo.ServerStatusList.Exists(x => x.AppID == "configuration" &&
                                                                                              x.Status == ServerStatus.STARTED);
                    }
                }
                // This drops the whole batch. Its events are not queued, so device changes
                // reported before the configuration server starts are never replayed.
                if (_configServerReady == false)
                    return;
            }

            Task.Run(() =>
            {
                EventsResponse eventResponse = null;

                messageSerializerDeserializerIxtario.Deserialize(tm.JSON, out eventResponse);
                // JSON that does not deserialize into an EventsResponse is ignored.
                if (eventResponse == null)
                    return;
                // Device event batches arrive as NOTIFICATION; batches with an ERROR status are
                // still processed. Any other status is ignored.
                if (eventResponse.Status != Response.Statuses.NOTIFICATION && eventResponse.Status != Response.Statuses.ERROR)
                    return;

                // A batch without a result carries no events to act on.
                if (eventResponse.ResponseResult == null)
                    return;

                // Only connect, disconnect and settings-changed events are throttled.
                // IdentityChanged is not in this filter, so it always reaches HandleDeviceEvents
                // below. ToList copies the matches, so events can be removed from the batch list
                // while this copy is walked.
                var deviceEvents = eventResponse.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.SETTINGS_CHANGED ||
                                                                               e.EventType == EventTypes.DEVICE_CONNECTED ||
                                                                               e.EventType == EventTypes.DEVICE_DISCONNECTED).ToList();

                // deviceEvents is null only when the result has no Events list.
                if (deviceEvents != null)
                {
                    foreach (var device in deviceEvents)
                    {
                        // A SETTINGS_CHANGED event for device dev1 gives "SETTINGS_CHANGED|dev1",
                        // so different event types for one device are throttled independently.
                        string key = string.Format("{0}|{1}", device.EventType, device.DeviceID);
                        // Taking the lock per event keeps the timer's replay-and-clear from
                        // running between the existence check and the update.
                        lock (_bag_lock)
                        {
                            // if key doesnt exist add it
                            if(_dictEventPool.ContainsKey(key) == false)
                            {
                                // The first event for a pair opens a window and stays in the
                                // batch, so it is sent right away below.
                                _dictEventPool.GetOrAdd(key, new EventPool(DateTime.UtcNow, device));
                                _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, GetType().Name, nameof(SingleCommandTranslator), "Adding to Bag - " + key);
                            }
                            else
                            {
                                // A repeat within 5 seconds of the pair's first event is held back
                                // and marked for replay. Example: first event at t=0 s and repeat
                                // at t=3 s gives 0+5 > 3, so the repeat is held. A repeat older
                                // than the window stays in the batch, is sent now and leaves the
                                // entry untouched.
                                if (_dictEventPool[key].LastRan.AddSeconds(5) > DateTime.UtcNow)
                                {
                                    // update Event info
                                    _dictEventPool[key].Event = device;
                                    _dictEventPool[key].NeedToProcess = true;
                                    _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, GetType().Name, nameof(SingleCommandTranslator), "Already in Bag - " + key);
                                    // remove from source list
                                    eventResponse.ResponseResult.Events.Remove(device);
                                }
                            }
                        }
                    }
                }

                // for settings changed also update cached object and send out notification
                eventResponse.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.SETTINGS_CHANGED ||
                                                               e.EventType == EventTypes.DEVICE_DISCONNECTED ||
                                                               e.EventType == EventTypes.DEVICE_CONNECTED ||
                                                               e.EventType == EventTypes.IdentityChanged)?
                                                           .ToList()?
                                                           .ForEach((r) =>
                                                               HandleDeviceEvents(r));

                // 'send infrared' response with data
                eventResponse.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.INFRARED_RECEIVED)?
                                                           .Select(e => new ResultCompletionSettingsChangedRequest(e.RequestID.Value, typeof(SendInfraredResponse).ToString(), e.EventType))
                                                           .ToList()
                                                           .ForEach((r) =>
                                                           {
                                                               // Each received infrared event becomes a result
                                                               // completion request that names SendInfraredResponse
                                                               // as the reply type. Its RequestID is tracked before
                                                               // sending, so ContinueWithResponse can later fan out
                                                               // the data as IRReceived.
                                                               requestsForSettingsChangedStatus[r.RequestID] = r.EventType;
                                                               string json;
                                                               _rabbitHandler.Serialize(r, out json);
                                                               // Sent as pre-serialized JSON with the RequestID as
                                                               // correlation ID, typed as
                                                               // ResultCompletionSendInfraredRequest, the type this
                                                               // class subscribes
                                                               // OnResultCompletionSendInfraredRequest to.
                                                               _rabbitHandler.SendResponse<ResultCompletionSendInfraredRequest>(json, string.Empty, r.RequestID.ToString());
                                                           });

                // 'send rs232' response with data
                eventResponse.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.RS232_RECEIVED)?
                                                           .Select(e => new ResultCompletionSettingsChangedRequest(e.RequestID.Value, typeof(SendRS232Response).ToString(), e.EventType))
                                                           .ToList()
                                                           .ForEach((r) =>
                                                           {
                                                               // Same pattern as infrared but with
                                                               // SendRS232Response; the completed reply is fanned
                                                               // out as RS232Received, including the stream index.
                                                               requestsForSettingsChangedStatus[r.RequestID] = r.EventType;
                                                               string json;
                                                               _rabbitHandler.Serialize(r, out json);
                                                               _rabbitHandler.SendResponse<ResultCompletionSendRS232Request>(json, string.Empty, r.RequestID.ToString());
                                                           }
                                                           );

                // 'firmware update progress' response with data
                eventResponse.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.FIRMWARE_UPDATE_PROGRESS)?
                                                            .Select(e => new ResultCompletionSettingsChangedRequest(e.RequestID.Value, typeof(UpdateFirmwareProgressResponse).ToString(), e.EventType))
                                                           .ToList()
                                                           .ForEach((r) =>
                                                           {
                                                               // Firmware progress follows the same pattern; its
                                                               // completed reply is read as
                                                               // UpdateFirmwareProgressResponse and fanned out with
                                                               // Progress and Total.
                                                               requestsForSettingsChangedStatus[r.RequestID] = r.EventType;
                                                               string json;
                                                               _rabbitHandler.Serialize(r, out json);
                                                               _rabbitHandler.SendResponse<ResultCompletionSendFirmwareUpdateProgressRequest>(json, string.Empty, r.RequestID.ToString());
                                                           }
                                                           );

                // 'firmware update start' response with data
                eventResponse.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.FIRMWARE_UPDATE_START)?
                                                            .ToList()
                                                           .ForEach((r) =>
                                                           {
                                                               // Firmware start and complete events are fanned out
                                                               // at once with only the device ID; they are not
                                                               // tracked and need no completion round trip.
                                                               _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.FirmwareUpdateStart(r.DeviceID));
                                                           }
                                                           );

                // 'firmware update end' response with data
                eventResponse.ResponseResult?.Events?.Where(e => e.EventType == EventTypes.FIRMWARE_UPDATE_COMPLETE)?
                                                            .ToList()
                                                           .ForEach((r) =>
                                                           {
                                                               _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.FirmwareUpdateEnd(r.DeviceID));
                                                           }
                                                           );
            });
        }

        /// <summary>
        /// Links the API request task to the message overload. Reading Result here does not block
        /// because this runs as the task's continuation, but a faulted request rethrows as an
        /// AggregateException.
        /// </summary>
        private void ContinueWithResponse<OutResponse>(Task<MessageProcessor.TransportMessage> resultTask, MessageProcessor.TransportMessage originalRequest)
        {
            ContinueWithResponse<OutResponse>(resultTask.Result, originalRequest);
        }

        // converts MessageProcessor.TransportMessage result into an OutResponse type and returns it
        private OutResponse DeserializeResponse<OutResponse>(MessageProcessor.TransportMessage result)
        {
            // Reads the API reply with the API serializer and returns default when the JSON cannot
            // be deserialized; ContinueWithResponse then has nothing to send.
            OutResponse incomingResponse = default(OutResponse);
            messageSerializerDeserializerIxtario.Deserialize(result.JSON, out incomingResponse);
            return incomingResponse;
        }

        /// <summary>
        /// Live API reply path: it deserializes, sends or fans out through the typed overload, and
        /// then updates the device cache. Only this path writes _deviceObjects, so cached replies
        /// and ErrorDisconnectedResponse never overwrite it.
        /// </summary>
        private void ContinueWithResponse<OutResponse>(MessageProcessor.TransportMessage result, MessageProcessor.TransportMessage originalRequest)
        {
            OutResponse incomingResponse = DeserializeResponse<OutResponse>(result);

            // The reply or broadcast is issued before the cache is updated below.
            ContinueWithResponse<OutResponse>(incomingResponse, originalRequest);

            // Only successful device information replies with at least one device are cached,
            // keyed by the first device's lower-cased ID; other devices in the same reply are not
            // cached separately.
            if (incomingResponse is DeviceOrDeviceGroupInformationResponse)
            {
                DeviceOrDeviceGroupInformationResponse deviceOrDevGroupInfoResponse = incomingResponse as DeviceOrDeviceGroupInformationResponse;
                if (deviceOrDevGroupInfoResponse.Status == Response.Statuses.SUCCESS && deviceOrDevGroupInfoResponse.ResponseResult.Devices.Count() > 0)
                {
                    DeviceObject deviceObject = deviceOrDevGroupInfoResponse.ResponseResult.Devices[0];
                    // A new device is always cached. An already cached device is replaced only
                    // when the reply carries an Identity, so replies without one leave the older
                    // entry in place.
                    if (!IsCached(deviceObject.DeviceID))
                    {
                        _deviceObjects[deviceObject.DeviceID.ToLower()] = deviceOrDevGroupInfoResponse;
                    }
                    else if (deviceObject.Identity != null) // throttle streaming device updates here
                    {
                        _deviceObjects[deviceObject.DeviceID.ToLower()] = deviceOrDevGroupInfoResponse;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the incoming response back as the reply to the original request, or, when the
        /// correlation id belongs to a tracked result completion request, sends out the matching
        /// FanoutMessage and updates the configuration
        /// </summary>
        /// <typeparam name="OutResponse">Designed to be used for DeviceOrDeviceGroupInformationResponse</typeparam>
        /// <param name="incomingResponse"></param>
        /// <param name="originalRequest"></param>
        private void ContinueWithResponse<OutResponse>(OutResponse incomingResponse, MessageProcessor.TransportMessage originalRequest)
        {

            // A null response sends nothing.
            if (incomingResponse != null)
            {
                string json;
                // The original transport message is reused as the reply: its JSON is replaced by
                // the bus serialization of the response, and its correlation ID stays as received.
                messageSerializerDeserializerRabbitMQ.Serialize(incomingResponse, out json);
                // all passed along the information from the response from AV API into the rabbitMQ original request, so now just send out response to request
                originalRequest.JSON = json;

                _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "ContinueWithResponse",
                    "Outgoing response: ID " + originalRequest.CorrelationID + " " + json);

                // If the request was a request for a settings changed complete, then we broadcast it after the settings finish changing
                int intCorrelationID = 0;
                // Correlation IDs that are not integers belong to ordinary bus requests and get
                // the reply directly. For integer IDs, a SETTINGS_CHANGED event with RequestID 42
                // was tracked under 42, so a reply with correlation ID "42" removes that entry and
                // triggers the broadcast below. An integer ID that is not tracked sends nothing.
                if (Int32.TryParse(originalRequest.CorrelationID, out intCorrelationID) == false)
                {
                    _rabbitHandler.SendResponse(incomingResponse, originalRequest);

                    return;
                }
                else
                {
                    // The initial value only satisfies definite assignment; TryRemove overwrites
                    // it.
                    EventTypes eventType = EventTypes.DEVICE_CONNECTED;
                    // TryRemove makes each tracked RequestID fire at most once; a second reply
                    // with the same ID finds no entry.
                    if (requestsForSettingsChangedStatus.TryRemove(intCorrelationID, out eventType))
                    {
                        // The fan-out and configuration calls run on a thread-pool task, so the
                        // caller does not wait on interprocess or configuration calls.
                        Task.Run(() =>
                        {
                            // dont want to do anything if it was a failed response
                            switch (eventType)
                            {
                                // Send Infrared
                                case EventTypes.INFRARED_RECEIVED:
                                    // Broadcasts only for a successful reply of the matching type,
                                    // using only the first infrared entry; a null or failed reply
                                    // produces nothing.
                                    ResultCompletionSendInfraredResponse resultCompletionSendInfraredResponse = incomingResponse as ResultCompletionSendInfraredResponse;
                                    if (resultCompletionSendInfraredResponse != null && resultCompletionSendInfraredResponse.IsSuccess)
                                    {
                                        var irDataObject = resultCompletionSendInfraredResponse.ResponseResult.Infrared.FirstOrDefault();
                                        if (irDataObject != null)
                                        {
                                            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, nameof(ContinueWithResponse), 
                                                "DeviceID: " + irDataObject.DeviceID + ", Data: " + irDataObject.InfraredData);
                                            _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.IRReceived(irDataObject.DeviceID, irDataObject.InfraredData));
                                        }
                                    }
                                    break;
                                    // Send RS232
                                case EventTypes.RS232_RECEIVED:
                                    // As with infrared, only the first RS232 entry of a successful
                                    // reply is fanned out, together with its stream index.
                                    ResultCompletionSendRS232Response resultCompletionSendRS232Response = incomingResponse as ResultCompletionSendRS232Response;
                                    if (resultCompletionSendRS232Response != null && resultCompletionSendRS232Response.IsSuccess)
                                    {
                                        var rs232DataObject = resultCompletionSendRS232Response.ResponseResult.RS232.FirstOrDefault();
                                        if (rs232DataObject != null)
                                        {
                                            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, nameof(ContinueWithResponse), 
                                                $"DeviceID: {rs232DataObject.DeviceID}, StreamIndex: {rs232DataObject.StreamIndex}, Data: {rs232DataObject.RS232Data}");
                                            _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.RS232Received(rs232DataObject.DeviceID,rs232DataObject.RS232Data, rs232DataObject.StreamIndex));
                                        }
                                    }
                                    break;
                                    // UpdateProgress
                                case EventTypes.FIRMWARE_UPDATE_PROGRESS:
                                    // Only the first progress entry is fanned out, carrying its
                                    // Progress and Total values.
                                    UpdateFirmwareProgressResponse resultCompletionSendFirmwareUpdateProgressResponse = incomingResponse as UpdateFirmwareProgressResponse;
                                    if (resultCompletionSendFirmwareUpdateProgressResponse != null && resultCompletionSendFirmwareUpdateProgressResponse.IsSuccess)
                                    {
                                        var updateProgressObject = resultCompletionSendFirmwareUpdateProgressResponse.ResponseResult.UpdateProgress.FirstOrDefault();
                                        if (updateProgressObject != null)
                                        {
                                            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, nameof(UpdateProgressObject), 
                                                $"DeviceID: {updateProgressObject.DeviceID}, Progress: {updateProgressObject.Progress}, Total: {updateProgressObject.Total}");
                                            _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.FirmwareUpdateProgress(updateProgressObject.DeviceID, updateProgressObject.Progress, updateProgressObject.Total));
                                        }
                                    }
                                    break;
                                // Other stuff not important (just events / requests
                                default:
                                    // Device events expect a device information reply with at
                                    // least one device; any other reply falls through with no
                                    // effect.
                                    DeviceOrDeviceGroupInformationResponse deviceOrDevGroupInfoResponse = incomingResponse as DeviceOrDeviceGroupInformationResponse;
                                    if (deviceOrDevGroupInfoResponse != null && deviceOrDevGroupInfoResponse.ResponseResult.Devices.Count() > 0)
                                    {
                                        // Same latched readiness check as in OnEventsResponse.
                                        // Until the configuration server reports STARTED the
                                        // completed event is dropped, and this return only ends
                                        // the task.
                                        if (_configServerReady == false)
                                        {
                                            GetControllerStatusResponse ecsr = _interprocessRequestor.GetControllerStatusSync(new GetControllerStatusRequest());
                                            if (ecsr != null)
                                            {
                                                if (ecsr.ControllerInfo != null)
                                                {
                                                    _configServerReady = ecsr.ControllerInfo.ServerStatusList.Exists(x => x.AppID == "configuration" &&
                                                                                                                          x.Status == ServerStatus.STARTED);
                                                }
                                            }
                                            if (_configServerReady == false)
                                                return;
                                        }
                                        // Only the first device in the reply is reported.
                                        DeviceObject deviceObject = deviceOrDevGroupInfoResponse.ResponseResult.Devices[0];
                                        // Each case fans out a message named for the event with
                                        // the device ID, then passes the auth token and device
                                        // object to configurationSender; an event type not listed
                                        // here does nothing.
                                        switch (eventType)
                                        {
                                            case EventTypes.DEVICE_CONNECTED:
                                                _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.DeviceConnected(deviceObject.DeviceID));
                                                configurationSender.DeviceConnected(encryptedAuthToken, deviceObject);
                                                break;
                                            case EventTypes.DEVICE_DISCONNECTED:
                                                _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.DeviceDisconnected(deviceObject.DeviceID));
                                                configurationSender.DeviceConnected(encryptedAuthToken, deviceObject);
                                                break;
                                            case EventTypes.IdentityChanged:
                                                _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.DeviceInfoAvailable(deviceObject.DeviceID));
                                                // Identity changes call CreateDevice rather than
                                                // UpdateDevice.
                                                configurationSender.CreateDevice(encryptedAuthToken, deviceObject);
                                                break;
                                            case EventTypes.SETTINGS_CHANGED:
                                                _rabbitHandler.FanoutMessage(new Echo.Messages.IxtaRio.Fanout.SettingsChanged(deviceObject.DeviceID));
                                                // Settings changes call UpdateDevice with this
                                                // class's type name and false as the last argument.
                                                configurationSender.UpdateDevice(encryptedAuthToken, typeof(SingleCommandTranslator).ToString(), deviceObject, false);
                                                break;

                                        }
                                    }
                                    break;
                            }
                        });
                    }
                }
                return;
            }
        }
        #endregion

        /// <summary>
        /// Just for things where its largely the same as rabbit API
        /// - process the request, get response, by later pushing out that message from apoto
        ///    from the SendResponse, and later processing on that end which calls the ContinueWithResponse above, but since its
        ///    a result complete we just pass along the original request - sending back partial

        #region OnRequest Handlers - where a request is synchronous and have to block and wait for response
        // case in point JoinRequest - 1st get DevOrDevGroupInfo for both devices, 
        // determine if they are linked together, if so
        // then return service.SendResponse<DeviceOrDeviceGroupInformationResponse>(GetSubscribedResultComplete(info, tm), tm); // or something...
        // else - return service.OnRequestResponse<JoinRequest, DeviceOrDeviceGroupInformationResponse>(tm)
        private JoinRequest DeserializeJoinRequest(MessageProcessor.TransportMessage tm)
        {
            // JoinRequest is read by a dedicated deserializer method on the bus serializer, not by
            // RabbitHandler's generic OnRequestResponse used by the other handlers.
            JoinRequest joinRequest = null;
            messageSerializerDeserializerRabbitMQ.DeserializeJoinRequest(tm.JSON, out joinRequest);
            return joinRequest;
        }

        /// <summary>
        /// Convenience overload that first deserializes the bus request through RabbitHandler;
        /// handlers that call it read the request again even if they already deserialized it for a
        /// cache check.
        /// </summary>
        private Task OnRequestResponse<InRequest, OutResponse>(MessageProcessor.TransportMessage tm, double delayInMillisecondsFromNow = 0)
        {
            InRequest incomingRequest = _rabbitHandler.OnRequestResponse<InRequest>(tm);
            return OnRequestResponse<InRequest, OutResponse>(incomingRequest, tm, delayInMillisecondsFromNow);
        }

        /// <summary>
        /// Forwarding path: re-serializes the bus request for the API, sends it asynchronously with
        /// an optional delay and a 30000 ms timeout, and hands the reply and the original transport
        /// message to ContinueWithResponse. A null request returns an already completed task and
        /// sends nothing. Handlers discard the returned task, so they return before the API
        /// answers.
        /// </summary>
        private Task OnRequestResponse<InRequest, OutResponse>(InRequest incomingRequest, MessageProcessor.TransportMessage tm, double delayInMillisecondsFromNow = 0)
        {
            if (incomingRequest == null)
                return Task.FromResult(false); // dont need to deserialize inner object because for SENDING resultcomplete 
                                               // responses don't need more information than correlation id which was in incoming TransportMessage

            _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, GetType().Name, "OnRequestResponse",
                "Incoming request: ID " + tm.CorrelationID + " " + tm.JSON);

            string json;
            messageSerializerDeserializerIxtario.Serialize(incomingRequest, out json); // serialize rabbit message into requestappovision json

            _rabbitHandler.Trace(RabbitHandler.TraceType.Debug, GetType().Name, "OnRequestResponse",
                "Outgoing IxtaRio API request: " + json);

            // Unlike DoIxtaRioRequest, no request type, replyTo or correlation is given to the API
            // processor; the link back to the requester is the captured tm.
            return messageProcessorIxtario.Request(string.Empty, // messageTypes doesnt matter for requests, its just for event/notifications - any message from API to Rabbit when Ixtario is request endpoint
                                              json, // rabbit message to SingleCommand translator -> to apoto-vision API 
                                              string.Empty, //correlate incoming printed json to outgoing
                                              string.Empty, //replyTo
                                              string.Empty,//correlationId - not used, we need list so send here to print that list
                                              delayInMillisecondsFromNow,
                                              30000.0)
                            .ContinueWith(resultTask => // on response - notifies service with a message generically cast as the OutResponse - must cast to get proper response type
                            {
                                // The continuation runs whether the request succeeded, failed or
                                // timed out; a faulted task makes ContinueWithResponse throw
                                // inside the continuation.
                                ContinueWithResponse<OutResponse>(resultTask, tm);
                            });
        }
        /// <summary>
        /// Handlers like this one forward without any check; the type pair fixes what is serialized
        /// for the API and the reply type ContinueWithResponse deserializes into.
        /// </summary>
        private void OnVersionRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<VersionRequest, VersionResponse>(obj, 0);
        }

        private void OnTestMemoryRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<TestMemoryRequest, TestMemoryResponse>(obj, 0);
        }

        private void OnUpdateFirmwareRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<UpdateFirmwareRequest, UpdateFirmwareResponse>(obj, 0);
        }

        /// <summary>
        /// A switch reply is typed as device information, so a successful one also refreshes the
        /// cache.
        /// </summary>
        private void OnSwitchRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<SwitchRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        /// <summary>
        /// Stopping a stream the cache already shows as STOPPED is answered with the cached device
        /// information and never reaches the API.
        /// </summary>
        private void OnStopRequest(MessageProcessor.TransportMessage obj)
        {
            StopRequest incomingRequest = _rabbitHandler.OnRequestResponse<StopRequest>(obj);
            DeviceOrDeviceGroupInformationResponse incomingResponse = null;

            // IsStopped reads only the cache and does not check the target's connection state
            // first.
            if (IsStopped(incomingRequest, out incomingResponse))
            {
                ContinueWithResponse(incomingResponse, obj); // incomingResponse implicitly cast
                return;
            }

            // Passes the already deserialized request so it is not read twice.
            OnRequestResponse<StopRequest, DeviceOrDeviceGroupInformationResponse>(incomingRequest, obj, 0);
        }

        /// <summary>
        /// Counts, for each cached device, the enabled subscriptions to the requested multicast
        /// address and takes the highest count. Only when that maximum is below 1, meaning no
        /// cached receiver uses the address, does it look for the sender. Example: one cached
        /// receiver with an enabled subscription to the address gives a maximum of 1, so nothing is
        /// stopped.
        /// </summary>
        private void OnStopMulticastRequest(MessageProcessor.TransportMessage obj)
        {
            StopMulticastIfNoReceiversRequest incomingRequest = _rabbitHandler.OnRequestResponse<StopMulticastIfNoReceiversRequest>(obj);
            // see if any devices contain a stream that corresponds to the multicast address given
            var count = _deviceObjects.Max(d => d.Value.ResponseResult.Devices.Count() > 0 ?
                            d.Value.ResponseResult.Devices[0].Subscriptions.Where(s => s.Configuration.Address == incomingRequest.MulticastIPAddress &&
                            s.Configuration.IsEnabled == true).Count() :
                                0);
            if (count < 1)
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    // The sender is the first cached device whose first device has exactly one
                    // stream with that address.
                    DeviceOrDeviceGroupInformationResponse device = _deviceObjects.Values.FirstOrDefault(devObject => devObject.ResponseResult.Devices.Count() > 0 && devObject.ResponseResult.Devices[0].Streams.Where(s => s.Configuration.Address == incomingRequest.MulticastIPAddress).Count() == 1);
                    if (device != null && device.ResponseResult.Devices.Count() > 0)
                    {
                        DeviceObject devObject = device.ResponseResult.Devices[0];
                        StreamObject streamObject = devObject.Streams.Where(s => s.Configuration.Address == incomingRequest.MulticastIPAddress).FirstOrDefault();
                        if (streamObject != null)
                        {
                            // The StopRequest targets that stream's type and index with
                            // TargetGroups.NONE.
                            StopRequest stopRequest = new StopRequest(TargetGroups.NONE, devObject.DeviceID, streamObject.Type, streamObject.Index, false);
                            // The stop is broadcast rather than sent to the API, and this handler
                            // sends no reply to the requester.
                            _rabbitHandler.FanoutMessage(stopRequest);
                        }
                    }
                });
            }
            
        }

        /// <summary>
        /// Starting a stream the cache already shows as STREAMING is answered with the cached
        /// device information instead of calling the API.
        /// </summary>
        private void OnStartRequest(MessageProcessor.TransportMessage obj)
        {
            StartRequest incomingRequest = _rabbitHandler.OnRequestResponse<StartRequest>(obj);
            DeviceOrDeviceGroupInformationResponse incomingResponse = null;
            if (IsStreaming(incomingRequest, out incomingResponse))
            {
                // always ready to receive a message so we can message CommandTranslator back and then re-route that outcome
                // from rabbit onto javascript from here.
                ContinueWithResponse<DeviceOrDeviceGroupInformationResponse>(incomingResponse, obj); // incomingResponse implicitly cast
                return;
            }

            OnRequestResponse<StartRequest, DeviceOrDeviceGroupInformationResponse>(incomingRequest, obj, 0);
        }

        /// <summary>
        /// Returns the first device of a device information reply, or null when the reply or its
        /// device list is missing or the first slot is null.
        /// </summary>
        private DeviceObject GetFirstDeviceObject(DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            if (incomingResponse == null)
                return null;
            if (incomingResponse.ResponseResult.Devices == null)
                return null;
            if (incomingResponse.ResponseResult.Devices[0] == null)
                return null;
            return incomingResponse.ResponseResult.Devices[0];
        }

        private bool IsStreaming(StartRequest incomingRequest, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            return IsStreamState(incomingRequest.Target, incomingRequest.Type, incomingRequest.Index, out incomingResponse, StreamState.STREAMING);
        }

        private bool IsStopped(StopRequest incomingRequest, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            return IsStreamState(incomingRequest.Target, incomingRequest.Type, incomingRequest.Index, out incomingResponse, StreamState.STOPPED);
        }

        /// <summary>
        /// Cache-only check: true when the target's cached first device has a stream with the given
        /// type, index and state. Example: a Start request for video index 0 whose stream is
        /// STREAMING returns true; the same stream in STOPPED state returns false.
        /// </summary>
        private bool IsStreamState(string target, StreamTypes? type, int? index, out DeviceOrDeviceGroupInformationResponse incomingResponse, StreamState streamState)
        {
            incomingResponse = null;

            if (!IsCached(target))
                return false;

            // This read follows IsCached, and both use the lower-cased ID.
            incomingResponse = _deviceObjects[target.ToLower()];

            DeviceObject deviceObject = GetFirstDeviceObject(incomingResponse);
            if (deviceObject == null)
                return false;

            if (deviceObject.Streams == null)
                return false;

            return deviceObject.Streams.Where(s => s.Status.State == streamState &&
                                                   s.Type == type && s.Index == index).FirstOrDefault() != null;
        }

        /// <summary>
        /// Cache keys are lower-cased on every write and read, so "Dev1" and "dev1" are the same
        /// entry.
        /// </summary>
        private bool IsCached(string deviceID)
        {
            return _deviceObjects.ContainsKey(deviceID.ToLower());
        }

        /// <summary>
        /// Video setting handlers first require the target to be cached and connected, replying
        /// through CheckForDevice otherwise. They answer from the cache when the frame buffer
        /// already matches, and only otherwise forward to the API.
        /// </summary>
        private void OnSetVideoWallRequest(MessageProcessor.TransportMessage obj)
        {
            SetVideoWallRequest incomingRequest = _rabbitHandler.OnRequestResponse<SetVideoWallRequest>(obj);

            // CheckForDevice has already sent a reply when it returns false, so the handler just
            // stops.
            if (CheckForDevice(incomingRequest.Target, obj) == false)
                return;

            DeviceOrDeviceGroupInformationResponse incomingResponse = null;
            if (HasSameVideoSettings(incomingRequest, out incomingResponse))
            {
                ContinueWithResponse<DeviceOrDeviceGroupInformationResponse>(incomingResponse, obj); // incomingResponse implicitly cast
                return;
            }

            // Passes obj, so the request is deserialized again inside OnRequestResponse.
            OnRequestResponse<SetVideoWallRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        private bool HasSameVideoSettings(SetVideoWallRequest incomingRequest, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            incomingResponse = null;
            return false;
        }

        private void OnSetVideoGenlockScalingRequest(MessageProcessor.TransportMessage obj)
        {
            SetVideoGenlockScalingRequest incomingRequest = _rabbitHandler.OnRequestResponse<SetVideoGenlockScalingRequest>(obj);

            if (CheckForDevice(incomingRequest.Target, obj) == false)
                return;

            DeviceOrDeviceGroupInformationResponse incomingResponse = null;
            if (HasSameVideoSettings(incomingRequest, out incomingResponse))
            {
                ContinueWithResponse<DeviceOrDeviceGroupInformationResponse>(incomingResponse, obj); // incomingResponse implicitly cast
                return;
            }

            // As with the wall handler, obj is passed and the request is deserialized a second
            // time before forwarding.
            OnRequestResponse<SetVideoGenlockScalingRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        private bool HasSameVideoSettings(SetVideoGenlockScalingRequest incomingRequest, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            incomingResponse = null;
            
            // Any display mode other than wall on the request is compared as GENLOCK_SCALING.
            // Sizes, rate and offsets are passed as null, so only the display mode is compared.
            Echo.Messages.Enums.DisplayMode displayMode = incomingRequest.DisplayMode == Echo.Messages.Requests.DisplayMode.wall ? Echo.Messages.Enums.DisplayMode.WALL_GENLOCKED : Echo.Messages.Enums.DisplayMode.GENLOCK_SCALING;

            return HasSameVideoSettings(displayMode, default(int?), default(int?), default(int?), default(int?), default(int?), incomingRequest.Target, out incomingResponse);
        }

        private void OnSetVideoGenlockRequest(MessageProcessor.TransportMessage obj)
        {
            SetVideoGenlockRequest incomingRequest = _rabbitHandler.OnRequestResponse<SetVideoGenlockRequest>(obj);

            if (CheckForDevice(incomingRequest.Target, obj) == false)
                return;

            DeviceOrDeviceGroupInformationResponse incomingResponse = null;
            if (HasSameVideoSettings(incomingRequest, out incomingResponse))
            {
                ContinueWithResponse<DeviceOrDeviceGroupInformationResponse>(incomingResponse, obj); // incomingResponse implicitly cast
                return;
            }

            // Forwarded only when the cached frame buffer is not already in the matching genlock
            // display mode.
            OnRequestResponse<SetVideoGenlockRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        private bool HasSameVideoSettings(SetVideoGenlockRequest incomingRequest, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            incomingResponse = null;

            // Any display mode other than wall on the request is compared as GENLOCK, and
            // only the display mode is compared.
            Echo.Messages.Enums.DisplayMode displayMode = incomingRequest.DisplayMode == Echo.Messages.Requests.DisplayMode.wall ? Echo.Messages.Enums.DisplayMode.WALL_GENLOCKED : Echo.Messages.Enums.DisplayMode.GENLOCK;

            return HasSameVideoSettings(displayMode, default(int?), default(int?), default(int?), default(int?), default(int?), incomingRequest.Target, out incomingResponse);
        }

        private void OnSetVideoFastswitchRequest(MessageProcessor.TransportMessage obj)
        {
            SetVideoFastswitchRequest incomingRequest = _rabbitHandler.OnRequestResponse<SetVideoFastswitchRequest>(obj);

            if (CheckForDevice(incomingRequest.Target, obj) == false)
                return;

            DeviceOrDeviceGroupInformationResponse incomingResponse = null;
            if (HasSameVideoSettings(incomingRequest, out incomingResponse))
            {
                ContinueWithResponse<DeviceOrDeviceGroupInformationResponse>(incomingResponse, obj); // incomingResponse implicitly cast
                return;
            }
            
            // Forwarded only when mode, width, height or frame rate differ from the cached frame
            // buffer.
            OnRequestResponse<SetVideoFastswitchRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        private bool HasSameVideoSettings(SetVideoFastswitchRequest incomingRequest, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            incomingResponse = null;

            // A crop aspect ratio compares as DisplayMode.FAST_SWITCHED_CROP and anything else compares
            // as FAST_SWITCHED_STRETCH. Width, height and frame rate must also match, while the offsets are ignored.
            Echo.Messages.Enums.DisplayMode displayMode = incomingRequest.AspectRatioMode == Echo.Messages.Requests.AspectRatioMode.crop ? Echo.Messages.Enums.DisplayMode.FAST_SWITCHED_CROP : Echo.Messages.Enums.DisplayMode.FAST_SWITCHED_STRETCH;

            return HasSameVideoSettings(displayMode, incomingRequest.Width, incomingRequest.Height, incomingRequest.Fps, default(int?), default(int?), incomingRequest.Target, out incomingResponse);
        }

        private void OnSetMultiviewRequest(MessageProcessor.TransportMessage obj)
        {
            // Multiview changes are forwarded with no cache or device check.
            OnRequestResponse<SetMultiviewRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        // if any of incomingRequests is null then that means we dont care about comparing it to the device value
        private bool HasSameVideoSettings(Echo.Messages.Enums.DisplayMode displayMode, int? width, int? height, int? fps, int? horizontalOffset, int? verticalOffset, string target, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            // Compares the target's cached frame buffer with the wanted values: the display mode
            // must always match, and each null size, rate or offset is skipped. Example:
            // FAST_SWITCHED_CROP at 1920 by 1080 and 60 fps matches a cached frame buffer with the
            // same mode, sizes and rate whatever its offsets; at 30 fps it does not. The out
            // response is the cached entry even when the result is false.
            incomingResponse = null;

            if (!IsCached(target))
                return false;

            incomingResponse = _deviceObjects[target.ToLower()];

            DeviceObject deviceObject = GetFirstDeviceObject(incomingResponse);
            if (deviceObject == null)
                return false;

            // A device without a frame buffer configuration never matches.
            FrameBufferNodeConfig frameBufferNodeConfig = deviceObject.FrameBuffer;
            if (frameBufferNodeConfig == null)
                return false;
            
            if (frameBufferNodeConfig.DisplayMode == displayMode)
            {
                if (width == null || frameBufferNodeConfig.Width == width.Value)
                {
                    if (height == null || frameBufferNodeConfig.Height == height.Value)
                    {
                        if (fps == null || frameBufferNodeConfig.FramesPerSecond == fps.Value)
                        {
                            if (horizontalOffset == null || frameBufferNodeConfig.HorizontalOffset == horizontalOffset.Value)
                            {
                                if (verticalOffset == null || frameBufferNodeConfig.VerticalOffset == verticalOffset.Value)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scaler changes are checked for a cached, connected target but are never answered from
        /// the cache.
        /// </summary>
        private void OnSetScalerRequest(MessageProcessor.TransportMessage obj)
        {
            SetScalerRequest incomingRequest = _rabbitHandler.OnRequestResponse<SetScalerRequest>(obj);

            if (CheckForDevice(incomingRequest.Target, obj) == false)
                return;

            OnRequestResponse<SetScalerRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        /// <summary>
        /// Property changes return a plain Response, so they never update the device cache.
        /// </summary>
        private void OnSetPropertyRequest(MessageProcessor.TransportMessage obj)
        {
            SetPropertyRequest incomingRequest = _rabbitHandler.OnRequestResponse<SetPropertyRequest>(obj);

            if (CheckForDevice(incomingRequest.Target, obj) == false)
                return;

            OnRequestResponse<SetPropertyRequest, Response>(obj, 0);
        }

        private void OnSetIPRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<SetIPRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        private void OnSetEDIDRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<SetEDIDRequest, Response>(obj, 0);
        }

        private void OnSetGPIORequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<SetGPIORequest, SetGPIOResponse>(obj, 0);
        }

        private void OnSendRS232Request(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<SendRS232Request, SendRS232Response>(obj, 0);
        }

        private void OnSendInfraredRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<SendInfraredRequest, SendInfraredResponse>(obj, 0);
        }

        /// <summary>
        /// Handles bus requests of the type HandleDeviceEvents sends. The API reply is device
        /// information; ContinueWithResponse fans it out when its correlation ID is a tracked
        /// RequestID, and caches it if successful.
        /// </summary>
        private void OnResultCompletionSettingsChangedRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ResultCompletionSettingsChangedRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        private void OnResultCompletionSendInfraredRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ResultCompletionSendInfraredRequest, ResultCompletionSendInfraredResponse>(obj, 0);
        }

        private void OnResultCompletionSendRS232Request(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ResultCompletionSendRS232Request, ResultCompletionSendRS232Response>(obj, 0);
        }
        
        /// <summary>
        /// These replies deserialize as UpdateFirmwareProgressResponse, the type the
        /// FIRMWARE_UPDATE_PROGRESS case in ContinueWithResponse casts to.
        /// </summary>
        private void OnResultCompletionSendFirmwareUpdateProgressRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ResultCompletionSendFirmwareUpdateProgressRequest, UpdateFirmwareProgressResponse>(obj, 0);
        }

        private void OnRequireRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<RequireRequest, RequireResponse>(obj, 0);
        }

        /// <summary>
        /// A reboot for a target that is cached but not connected is answered with its cached
        /// information rather than forwarded.
        /// </summary>
        private void OnRebootRequest(MessageProcessor.TransportMessage obj)
        {
            RebootRequest incomingRequest = _rabbitHandler.OnRequestResponse<RebootRequest>(obj);

            if (CheckForDevice(incomingRequest.Target, obj) == false)
                return;

            OnRequestResponse<RebootRequest, RebootResponse>(obj, 0);
        }

        private void OnQuitRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<QuitRequest, QuitResponse>(obj, 0);
        }

        private void OnModeSplitHDMIAudioRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ModeSplitHDMIAudioRequest, Response>(obj, 0);
        }

        private void OnModeHumanRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ModeHumanRequest, Response>(obj, 0);
        }

        private void OnModeAsyncRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ModeAsyncRequest, Response>(obj, 0);
        }

        private void OnModeFilterRS232Request(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ModeFilterRS232Request, Response>(obj, 0);
        }

        private void OnListMulticastRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ListMulticastRequest, ListMulticastResponse>(obj, 0);
        }

        private void OnListLayoutRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ListLayoutRequest, Response>(obj, 0);
        }

        private void OnListFirmwareRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<ListFirmwareRequest, ListFirmwareResponse>(obj, 0);
        }

        /// <summary>
        /// Leave is checked against its Destination only.
        /// </summary>
        private void OnLeaveRequest(MessageProcessor.TransportMessage obj)
        {
            LeaveRequest incomingRequest = _rabbitHandler.OnRequestResponse<LeaveRequest>(obj);

            if (CheckForDevice(incomingRequest.Destination, obj) == false)
                return;

            OnRequestResponse<LeaveRequest, DeviceOrDeviceGroupInformationResponse>(incomingRequest, obj, 0);
        }

        private void OnLayoutWindowRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<LayoutWindowRequest, Response>(obj, 0);
        }

        private void OnLayoutTableRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<LayoutTableRequest, Response>(obj, 0);
        }

        private void OnLayoutSurfaceRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<LayoutSurfaceRequest, Response>(obj, 0);
        }

        private void OnLayoutDescribeRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<LayoutDescribeRequest, LayoutDescribeResponse>(obj, 0);
        }

        private void OnLayoutDeleteRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<LayoutDeleteRequest, Response>(obj, 0);
        }

        private void OnLayoutCreateRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<LayoutCreateRequest, Response>(obj, 0);
        }
        #endregion

        /// <summary>
        /// Looks up a device ID in the cache and returns the first device of the cached reply, or
        /// null when the ID is not cached.
        /// </summary>
        private DeviceObject GetDevice(string id)
        {
            if (!IsCached(id))
                return null;

            DeviceOrDeviceGroupInformationResponse deviceObject = _deviceObjects[id.ToLower()];

            return GetFirstDeviceObject(deviceObject);
        }

        /// <summary>
        /// Both devices must be cached and connected, destination first. Each failed check sends
        /// its own reply and stops, so at most one reply comes from this handler. A subscription
        /// that is already streaming short-circuits with the destination's cached information.
        /// </summary>
        private void OnJoinRequest(MessageProcessor.TransportMessage obj)
        {
            JoinRequest incomingRequest = DeserializeJoinRequest(obj);
            DeviceOrDeviceGroupInformationResponse incomingResponse = null;

            if (CheckForDevice(incomingRequest.Destination, obj) == false)
                return;

            if (CheckForDevice(incomingRequest.Source, obj) == false)
                return;

            if (IsSubscribed(incomingRequest, out incomingResponse))
            {
                ContinueWithResponse(incomingResponse, obj); // incomingResponse implicitly cast
                return;
            }

            // join then does the request we want done
            OnRequestResponse<JoinRequest, DeviceOrDeviceGroupInformationResponse>(incomingRequest, obj, 0);
        }

        /// <summary>
        /// True when the destination already receives the source's stream. The source stream is
        /// found by type and IndexTX, and the destination needs a STREAMING subscription of the
        /// same type at IndexRX whose address equals that stream's address. Example: a source video
        /// stream at index 0 with address A and a destination video subscription at index 1
        /// streaming from A gives true for IndexTX 0 and IndexRX 1.
        /// </summary>
        private bool IsSubscribed(JoinRequest incomingRequest, out DeviceOrDeviceGroupInformationResponse incomingResponse)
        {
            incomingResponse = null;

            // Both IDs must be in the cache; IsCached lower-cases them.
            if (!IsCached(incomingRequest.Destination) || !IsCached(incomingRequest.Source))
                return false;
            
            incomingResponse = _deviceObjects[incomingRequest.Destination.ToLower()];

            DeviceObject deviceObject = GetFirstDeviceObject(incomingResponse);
            DeviceObject sourceDeviceObject = GetFirstDeviceObject(_deviceObjects[incomingRequest.Source.ToLower()]);

            // Without the source's streams there is no address to compare with.
            if (deviceObject == null || sourceDeviceObject == null || sourceDeviceObject.Streams == null)
                return false;

            // can't just rely on subscriptions because subscription can hae
            // configuration.address = 225.10.1.199 but the stream is stream.configuration.useauto = true so the src address will be different
            var sourceMulticastAddr = sourceDeviceObject.Streams.Where(x => x.Type == incomingRequest.Type && x.Index == incomingRequest.IndexTX).Select(z => z.Configuration.Address).FirstOrDefault();

            if (deviceObject.Subscriptions == null)
                return false;

            bool isSubscribed = deviceObject.Subscriptions.Where(s => s.Status.State == StreamState.STREAMING && 
                                                                                                s.Type == incomingRequest.Type &&
                                                                                                s.Configuration.Address == sourceMulticastAddr &&
                                                                                                s.Index == incomingRequest.IndexRX).FirstOrDefault() != null;

            _rabbitHandler.Trace(RabbitHandler.TraceType.Trace, nameof(SingleCommandTranslator), nameof(IsSubscribed), $"return - {isSubscribed} source - {incomingRequest.Source} dest - {incomingRequest.Destination}");
            return isSubscribed;
        }

        /// <summary>
        /// Event queries are forwarded as ordinary requests and their replies go back to the
        /// requester, unlike NOTIFICATION batches, which OnEventsResponse handles.
        /// </summary>
        private void OnEventsRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<EventsRequest, EventsResponse>(obj, 0);
        }

        /// <summary>
        /// A request with Subset None for a cached target is answered from the cache. Any other
        /// subset, or an uncached target, goes to the API, whose successful reply then fills or
        /// refreshes the cache.
        /// </summary>
        private void OnDeviceOrDeviceGroupInformationRequest(MessageProcessor.TransportMessage obj)
        {
            DeviceOrDeviceGroupInformationRequest incomingRequest = _rabbitHandler.OnRequestResponse<DeviceOrDeviceGroupInformationRequest>(obj);
            
            if (incomingRequest.Subset == InformationSubsets.None && IsCached(incomingRequest.Target))
            {
                ContinueWithResponse(_deviceObjects[incomingRequest.Target.ToLower()], obj);
                return;
            }

            OnRequestResponse<DeviceOrDeviceGroupInformationRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        /// <summary>
        /// Factory reset replies are device information, so a successful one refreshes the cache
        /// like other device replies.
        /// </summary>
        private void OnFactoryResetRequest(MessageProcessor.TransportMessage obj)
        {
            OnRequestResponse<FactoryResetRequest, DeviceOrDeviceGroupInformationResponse>(obj, 0);
        }

        /// <summary>
        /// Gate for device-targeted handlers: a null or empty ID passes without a check. An
        /// uncached ID gets ErrorDisconnectedResponse, and a cached device in any state other than
        /// CONNECTED gets its cached information; both replies go through ContinueWithResponse, and
        /// both cases return false so the caller stops.
        /// </summary>
        private bool CheckForDevice(string deviceID, MessageProcessor.TransportMessage obj)
        {
            if (!string.IsNullOrEmpty(deviceID))
            {
                DeviceObject found = GetDevice(deviceID);
                if (found == null)
                {
                    // ErrorDisconnectedResponse is not a live reply, so it goes through the typed
                    // overload and never enters the cache.
                    ContinueWithResponse<DeviceOrDeviceGroupInformationResponse>(DeviceOrDeviceGroupInformationResponse.ErrorDisconnectedResponse(), obj);
                    return false;
                }
                if (found.DeviceState != Echo.Messages.Enums.DeviceState.CONNECTED)
                {
                    ContinueWithResponse(_deviceObjects[found.DeviceID.ToLower()], obj);
                    return false;
                }
            }
            return true;
        }
    }
}
