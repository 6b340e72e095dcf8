/*
 * Exposes device-control operations as request/response calls over two RabbitHandler instances:
 * one built with the single message processor and one with the aggregate processor. Each public
 * operation forwards its request to one of them through DoRequestAsync. Most asynchronous
 * operations also have a blocking counterpart that wraps them with AsyncHelper.RunSync. The
 * constructor subscribes the aggregate handler to two individual-info response types, whose
 * callbacks decode the transport message and raise a public event on a pool thread. Both handlers
 * are owned here and released in Dispose, after which the request methods can no longer reach a
 * handler.
 */
using static Echo.Extensions.Utilities;
using Echo.MessageProcessor;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.Messages.IxtaRio.EventArgs.Responses;
using Echo.Messages.Enums;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using Echo.MessageSerializerDeserializer;
using Echo.Tracing;
using Echo.Utilities;
using System;
using System.Threading.Tasks;

namespace Echo.IxtaRio.Requestor
{
    /// <summary>
    /// Works purely by delegation and holds no per-request state of its own, so matching each reply
    /// to its request and completing its task is left to whichever handler the call is forwarded
    /// to.
    /// </summary>
    public class TranslatorRequestor : ITranslatorRequestor, IDisposable
    {
        private const int MAX_REQUEST_PROCESSING_TRIES = 30;
        private const int DELAY_BETWEEN_REQUEST_PROCESSING_TRIES_IN_MILLISECONDS = 100;
        /// <summary>
        /// Set once by Dispose(bool) on either path, so a second Dispose call, or a finalizer run
        /// after an explicit Dispose, returns at once.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Carries the per-device requests such as join, switch, start/stop, EDID and layout calls.
        /// Its OnRequestResponse also decodes the two subscribed responses. Set to null after
        /// disposal.
        /// </summary>
        private RabbitHandler _rabbitHandlerSingle;
        /// <summary>
        /// Carries the multi-device requests such as ApplyLayout, XYTakeClear, SetIPs and the Icron
        /// info calls, and holds the two response subscriptions made in Subscribe. Set to null
        /// after disposal.
        /// </summary>
        private RabbitHandler _rabbitHandlerAggregate;

        /// <summary>
        /// Raised from OnGetIndividualIcronInfoResponse on a thread-pool task each time a
        /// GetIndividualIcronInfoResponse arrives on the aggregate subscription, so handlers must
        /// not assume they run on the requesting thread.
        /// </summary>
        public event EventHandler<GetIndividualIcronInfoEventArgs> GetIndividualIcronInfoEvent;
        /// <summary>
        /// Counterpart for SetIndividualIcronInfoResponse messages, raised the same way by
        /// OnSetIndividualIcronIPResponse.
        /// </summary>
        public event EventHandler<SetIndividualIcronInfoEventArgs> SetIndividualIcronInfoEvent;

        #region Constructor and Destructor

        /// <summary>
        /// Both handlers share the component name, the tracer and the serializer, and differ only
        /// in their message processor, which is what separates single-device traffic from aggregate
        /// traffic.
        /// </summary>
        public TranslatorRequestor(string hostName, ITracer tracer, IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ, IMessageProcessor messageProcessorSingle, IMessageProcessor messageProcessorAggregate)
        {
            // Both handlers must exist before Subscribe runs, because it dereferences the
            // aggregate handler.
            _rabbitHandlerSingle = new RabbitHandler(GetType().Name, tracer, messageProcessorSingle, messageSerializerDeserializerRabbitMQ);
            _rabbitHandlerAggregate = new RabbitHandler(GetType().Name, tracer, messageProcessorAggregate, messageSerializerDeserializerRabbitMQ);

            Subscribe();
        }

        /// <summary>
        /// Registers callbacks keyed by Type.ToString(), which gives the namespace-qualified type
        /// name. The subscription key therefore changes if either response type is renamed or moved
        /// to another namespace.
        /// </summary>
        private void Subscribe()
        {
            _rabbitHandlerAggregate.Subscribe(typeof(GetIndividualIcronInfoResponse).ToString(), OnGetIndividualIcronInfoResponse);
            _rabbitHandlerAggregate.Subscribe(typeof(SetIndividualIcronInfoResponse).ToString(), OnSetIndividualIcronIPResponse);
        }

        /// <summary>
        /// Standard dispose pattern: release the handlers first, then suppress finalization,
        /// because nothing is left for the finalizer to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose was never called. It passes false, so the handlers are not touched
        /// here, since they may already have been finalized themselves.
        /// </summary>
        ~TranslatorRequestor()
        {
            Dispose(disposing: false);
        }

        /// <summary>
        /// Repeated calls do nothing once _disposed is set. With disposing true, both handlers are
        /// disposed and nulled in turn; with false, only the flag is set. An override should call
        /// this base method so the handlers are still released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_rabbitHandlerSingle != null)
                {
                    _rabbitHandlerSingle.Dispose();
                    // Nulling the field lets the null check skip it on any later pass. It also
                    // means a request method called after disposal fails with a
                    // NullReferenceException instead of reaching a disposed handler.
                    _rabbitHandlerSingle = null;
                }

                if (_rabbitHandlerAggregate != null)
                {
                    _rabbitHandlerAggregate.Dispose();
                    _rabbitHandlerAggregate = null;
                }
            }

            // The flag is set on the finalizer path too, even though nothing is released there.
            _disposed = true;
        }

        #endregion Constructor and Destructor

        #region Public Methods

        /// <summary>
        /// Each request method hands its request to one handler's DoRequestAsync, typed by request
        /// and expected response, and returns that task without awaiting it. The caller therefore
        /// observes the handler's own completion directly. This group goes to the single handler
        /// with default DoRequestAsync arguments.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> Join(JoinRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<JoinRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        /// <summary>
        /// IsSubscribed answers with the base Response type and has no Sync counterpart below.
        /// </summary>
        public Task<Response> IsSubscribed(IsSubscribedRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<IsSubscribedRequest,Response>(request);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> Leave(LeaveRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<LeaveRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        /// <summary>
        /// An asynchronous start request.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> Start(StartRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<StartRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        /// <summary>
        /// An asynchronous stop request.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> Stop(StopRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<StopRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> Switch(SwitchRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SwitchRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        public Task<SetGPIOResponse> SetGPIO(SetGPIORequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetGPIORequest, SetGPIOResponse>(request);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetIP(SetIPRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetIPRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        public Task<RebootResponse> Reboot(RebootRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<RebootRequest, RebootResponse>(request);
        }

        public Task<UpdateFirmwareResponse> Update(UpdateFirmwareRequest request)
        {
            // Firmware updates pass an explicit timeout of 300000, an optional DoRequestAsync
            // parameter that most other calls here leave at its default.
            return _rabbitHandlerSingle.DoRequestAsync<UpdateFirmwareRequest, UpdateFirmwareResponse>(request, timeout: 300000);
        }
        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoFastswitch(SetVideoFastswitchRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetVideoFastswitchRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }
        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoWall(SetVideoWallRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetVideoWallRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetMultiview(SetMultiviewRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetMultiviewRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoGenlock(SetVideoGenlockRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetVideoGenlockRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }
        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoGenlockScaling(SetVideoGenlockScalingRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetVideoGenlockScalingRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }
        /// <summary>
        /// The layout window, surface, create and delete calls all expect only the base Response
        /// type back.
        /// </summary>
        public Task<Response> SetLayoutWindow(LayoutWindowRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<LayoutWindowRequest, Response>(request);
        }
        public Task<Response> SetLayoutSurface(LayoutSurfaceRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<LayoutSurfaceRequest, Response>(request);
        }

        public Task<Response> CreateLayout(TransportMessage obj, LayoutCreateRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<LayoutCreateRequest, Response>(request);
        }

        public Task<Response> DeleteLayout(LayoutDeleteRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<LayoutDeleteRequest, Response>(request);
        }

        public Task<LayoutDescribeResponse> DescribeLayout(LayoutDescribeRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<LayoutDescribeRequest, LayoutDescribeResponse>(request);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> GetDevices(DeviceOrDeviceGroupInformationRequest request)
        {
            // Unlike the other requests, this one passes two extra positional arguments, 0 and
            // 2000, to DoRequestAsync instead of relying on its defaults.
            return _rabbitHandlerSingle.DoRequestAsync<DeviceOrDeviceGroupInformationRequest, DeviceOrDeviceGroupInformationResponse>(request, 0, 2000);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> GetAllDeviceSettings(int mockRxDevices, int mockTxDevices, string prefix)
        {
            // This builds a settings query for every device: target group ALL, an empty string and
            // the settings subset. The mock device counts are passed through as given, so zero asks for no
            // mock devices of that kind.
            return _rabbitHandlerSingle.DoRequestAsync<DeviceOrDeviceGroupInformationRequest, DeviceOrDeviceGroupInformationResponse>(new DeviceOrDeviceGroupInformationRequest(TargetGroups.ALL, string.Empty, InformationSubsets.settings, mockRxDevices, mockTxDevices));
        }
        /// <summary>
        /// From here on, requests go to the aggregate handler, whose message processor differs from
        /// the single handler's. Moving one of these calls to the other handler changes which
        /// processor handles it.
        /// </summary>
        public Task<ApplyLayoutResponse> ApplyLayout(ApplyLayoutRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<ApplyLayoutRequest, ApplyLayoutResponse>(request);
        }
        public Task<XYTakeClearResponse> XYTakeClear(XYTakeClearRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<XYTakeClearRequest, XYTakeClearResponse>(request);
        }
        public Task<Response> CopySettingsFromSource(CopySettingsFromSourceRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<CopySettingsFromSourceRequest, Response>(request);
        }
        public Task<Response> SetIPs(SetIPsRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<SetIPsRequest, Response>(request);
        }
        /// <summary>
        /// The reply is a GetIndividualIcronInfoResponse, the same type the aggregate handler
        /// subscribes to in Subscribe, whose callback raises GetIndividualIcronInfoEvent.
        /// </summary>
        public Task<GetIndividualIcronInfoResponse> GetIndividualIcronInfo(GetIndividualIcronInfoRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<GetIndividualIcronInfoRequest, GetIndividualIcronInfoResponse>(request);
        }

        /// <summary>
        /// Sends a SetIcronIPRequest but expects a SetIndividualIcronInfoResponse, the type whose
        /// subscription raises SetIndividualIcronInfoEvent.
        /// </summary>
        public Task<SetIndividualIcronInfoResponse> SetIcronIP(SetIcronIPRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<SetIcronIPRequest, SetIndividualIcronInfoResponse>(request);
        }

        public Task<Response> ClearDisplayArrays(ClearDisplayArraysRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<ClearDisplayArraysRequest, Response>(request);
        }

        public Task<Response> ClearWindows(ClearWindowsRequest request)
        {
            return _rabbitHandlerAggregate.DoRequestAsync<ClearWindowsRequest, Response>(request);
        }
        /// <summary>
        /// Requests from here to the end of the region are routed back to the single handler.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> SetScalerRequest(SetScalerRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetScalerRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }
        public Task<ListMulticastResponse> ListMulticast(ListMulticastRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<ListMulticastRequest, ListMulticastResponse>(request);
        }
        public Task<SendInfraredResponse> SendInfrared(SendInfraredRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SendInfraredRequest, SendInfraredResponse>(request);
        }
        public Task<SendRS232Response> SendUART(SendRS232Request request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SendRS232Request, SendRS232Response>(request);
        }
        public Task<DeviceOrDeviceGroupInformationResponse> FactoryReset(FactoryResetRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<FactoryResetRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }
        #endregion Public Methods

        #region Sync Public Methods

        /// <summary>
        /// Each Sync method passes its asynchronous twin to AsyncHelper.RunSync in a lambda and
        /// returns the response value rather than a task, so the caller receives nothing until the
        /// request completes. Handler choice and arguments are exactly those of the async method it
        /// calls.
        /// </summary>
        public DeviceOrDeviceGroupInformationResponse JoinSync(JoinRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => Join(request));
        }
        public DeviceOrDeviceGroupInformationResponse SwitchSync(SwitchRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => Switch(request));
        }
        public DeviceOrDeviceGroupInformationResponse LeaveSync(LeaveRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => Leave(request));
        }

        public DeviceOrDeviceGroupInformationResponse StartSync(StartRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => Start(request));
        }

        public DeviceOrDeviceGroupInformationResponse StopSync(StopRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => Stop(request));
        }
        public SetGPIOResponse SetGPIOSync(SetGPIORequest request)
        {
            return AsyncHelper.RunSync<SetGPIOResponse>(() => SetGPIO(request));
        }

        public DeviceOrDeviceGroupInformationResponse SetIPSync(SetIPRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetIP(request));
        }

        public RebootResponse RebootSync(RebootRequest request)
        {
            return AsyncHelper.RunSync<RebootResponse>(() => Reboot(request));
        }

        public DeviceOrDeviceGroupInformationResponse SetVideoFastswitchSync(SetVideoFastswitchRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetVideoFastswitch(request));
        }

        public DeviceOrDeviceGroupInformationResponse SetVideoWallSync(SetVideoWallRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetVideoWall(request));
        }
        public DeviceOrDeviceGroupInformationResponse SetMultiviewSync(SetMultiviewRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetMultiview(request));
        }
        public DeviceOrDeviceGroupInformationResponse SetVideoGenlockSync(SetVideoGenlockRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetVideoGenlock(request));
        }
        public DeviceOrDeviceGroupInformationResponse SetVideoGenlockScalingSync(SetVideoGenlockScalingRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetVideoGenlockScaling(request));
        }

        public Response SetLayoutWindowSync(LayoutWindowRequest request)
        {
            return AsyncHelper.RunSync<Response>(() => SetLayoutWindow(request));
        }

        /// <summary>
        /// obj is forwarded to CreateLayout as received.
        /// </summary>
        public Response CreateLayoutSync(TransportMessage obj, LayoutCreateRequest request)
        {
            return AsyncHelper.RunSync<Response>(() => CreateLayout(obj, request));
        }
        public Response DeleteLayoutSync(LayoutDeleteRequest request)
        {
            return AsyncHelper.RunSync<Response>(() => DeleteLayout(request));
        }
        public LayoutDescribeResponse DescribeLayoutSync(LayoutDescribeRequest request)
        {
            return AsyncHelper.RunSync<LayoutDescribeResponse>(() => DescribeLayout(request));
        }
        public DeviceOrDeviceGroupInformationResponse GetDevicesSync(DeviceOrDeviceGroupInformationRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => GetDevices(request));
        }
        public DeviceOrDeviceGroupInformationResponse GetAllDeviceSettingsSync(int mockRxDevices, int mockTxDevices, string prefix)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => GetAllDeviceSettings(mockRxDevices, mockTxDevices, prefix));
        }

        public ApplyLayoutResponse ApplyLayoutSync(ApplyLayoutRequest request)
        {
            return AsyncHelper.RunSync<ApplyLayoutResponse>(() => ApplyLayout(request));
        }
        public XYTakeClearResponse XYTakeClearSync(XYTakeClearRequest request)
        {
            return AsyncHelper.RunSync<XYTakeClearResponse>(() => XYTakeClear(request));
        }
        public Response CopySettingsFromSourceSync(CopySettingsFromSourceRequest request)
        {
            return AsyncHelper.RunSync<Response>(() => CopySettingsFromSource(request));
        }
        public Response SetIPsSync(SetIPsRequest request)
        {
            return AsyncHelper.RunSync<Response>(() => SetIPs(request));
        }
        public GetIndividualIcronInfoResponse GetIndividualIcronInfoSync(GetIndividualIcronInfoRequest request)
        {
            return AsyncHelper.RunSync<GetIndividualIcronInfoResponse>(() => GetIndividualIcronInfo(request));
        }
        public SetIndividualIcronInfoResponse SetIcronIPSync(SetIcronIPRequest request)
        {
            return AsyncHelper.RunSync<SetIndividualIcronInfoResponse>(() => SetIcronIP(request));
        }
        public DeviceOrDeviceGroupInformationResponse SetScalerRequestSync(SetScalerRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetScalerRequest(request));
        }
        /// <summary>
        /// GetEDID, SetEDID and SetProperty are asynchronous single-handler requests like those
        /// above. GetEDID reuses DeviceOrDeviceGroupInformationRequest as GetDevices does, but with
        /// default DoRequestAsync arguments.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> GetEDID(DeviceOrDeviceGroupInformationRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<DeviceOrDeviceGroupInformationRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetEDID(SetEDIDRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetEDIDRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }
        public Task<DeviceOrDeviceGroupInformationResponse> SetProperty(SetPropertyRequest request)
        {
            return _rabbitHandlerSingle.DoRequestAsync<SetPropertyRequest, DeviceOrDeviceGroupInformationResponse>(request);
        }
        public DeviceOrDeviceGroupInformationResponse GetEDIDSync(DeviceOrDeviceGroupInformationRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => GetEDID(request));
        }
        public DeviceOrDeviceGroupInformationResponse SetEDIDSync(SetEDIDRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetEDID(request));
        }
        public DeviceOrDeviceGroupInformationResponse SetPropertySync(SetPropertyRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => SetProperty(request));
        }
        /// <summary>
        /// UpdateSync inherits the explicit 300000 timeout set in Update, so it can block for as
        /// long as that timeout allows.
        /// </summary>
        public UpdateFirmwareResponse UpdateSync(UpdateFirmwareRequest request)
        {
            return AsyncHelper.RunSync<UpdateFirmwareResponse>(() => Update(request));
        }
        public ListMulticastResponse ListMulticastSync(ListMulticastRequest request)
        {
            return AsyncHelper.RunSync<ListMulticastResponse>(() => ListMulticast(request));
        }
        public SendInfraredResponse SendInfraredSync(SendInfraredRequest request)
        {
            return AsyncHelper.RunSync<SendInfraredResponse>(() => SendInfrared(request));
        }
        public SendRS232Response SendUARTSync(SendRS232Request request)
        {
            return AsyncHelper.RunSync<SendRS232Response>(() => SendUART(request));
        }
        public DeviceOrDeviceGroupInformationResponse FactoryResetSync(FactoryResetRequest request)
        {
            return AsyncHelper.RunSync<DeviceOrDeviceGroupInformationResponse>(() => FactoryReset(request));
        }
        public Response ClearDisplayArraysSync(ClearDisplayArraysRequest request)
        {
            return AsyncHelper.RunSync<Response>(() => ClearDisplayArrays(request));
        }
        public Response ClearWindowsSync(ClearWindowsRequest request)
        {
            return AsyncHelper.RunSync<Response>(() => ClearWindows(request));
        }
        #endregion Sync Public Methods

        #region Private Methods

        /// <summary>
        /// Callback for GetIndividualIcronInfoResponse messages registered on the aggregate
        /// handler. It decodes the transport message through the single handler's
        /// OnRequestResponse, then raises the event with the decoded response.
        /// </summary>
        private void OnGetIndividualIcronInfoResponse(TransportMessage tm)
        {
            GetIndividualIcronInfoResponse response = _rabbitHandlerSingle.OnRequestResponse<GetIndividualIcronInfoResponse>(tm);

            // The event is raised on a thread-pool task, so the subscription callback returns
            // without waiting for event handlers. An exception thrown by a handler ends up in that
            // unawaited task rather than in the callback. With no subscribers, the
            // null-conditional invoke does nothing.
            Task.Run(() =>
            {
                GetIndividualIcronInfoEvent?.Invoke(this, new GetIndividualIcronInfoEventArgs(response));
            });
        }
        /// <summary>
        /// Same flow for SetIndividualIcronInfoResponse: decode with the single handler's
        /// OnRequestResponse, then raise SetIndividualIcronInfoEvent on a pool thread without
        /// waiting for its handlers.
        /// </summary>
        private void OnSetIndividualIcronIPResponse(TransportMessage tm)
        {
            SetIndividualIcronInfoResponse response = _rabbitHandlerSingle.OnRequestResponse<SetIndividualIcronInfoResponse>(tm);

            Task.Run(() =>
            {
                SetIndividualIcronInfoEvent?.Invoke(this, new SetIndividualIcronInfoEventArgs(response));
            });
        }

        #endregion
    }
}
