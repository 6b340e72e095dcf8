/*
 * Answers each translator request locally with a canned response and sends nothing over the
 * network. Each async method passes its request and a static mock member of the response type to a
 * DoRequestSingle overload, which wraps the result in an already-completed task. The Sync methods
 * read Result from those tasks, so they return at once. GetDevices, GetEDID and
 * GetAllDeviceSettings instead deserialize mock JSON, and GetAllDeviceSettings also clones
 * template devices under random hex IDs. The only per-instance state is the tracer and the
 * disposed flag, both used only by the dispose logic.
 */
using Echo.Messages;
using Echo.Messages.IxtaRio.EventArgs.Responses;
using Echo.Messages.Aggregate.Requests;
using Echo.Messages.Aggregate.Responses;
using Echo.MessageProcessor;
using Echo.Messages.Requests;
using Echo.Messages.Responses;
using System;
using System.Threading.Tasks;
using System.Linq;
using Echo.Messages.Enums;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Echo.Tracing;
using Echo.MessageSerializerDeserializer;

namespace Echo.IxtaRio.Requestor
{
    /// <summary>
    /// Stands in for a real requestor behind ITranslatorRequestor, so callers get the same
    /// Task-returning and blocking methods but with fixed results.
    /// </summary>
    public class MockTranslatorRequestor : ITranslatorRequestor, IDisposable
    {
        /// <summary>
        /// Set once disposal has run, so a repeated Dispose call or the finalizer after Dispose
        /// does nothing more.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Taken from the constructor and released in Dispose(true); it is cleared afterwards so
        /// the instance keeps no reference to it.
        /// </summary>
        private ITracer tracer;

        /// <summary>
        /// Runs the managed cleanup, then suppresses the finalizer because everything it would do
        /// is already done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Calls Dispose(false), which leaves the tracer alone, because other managed objects may
        /// already have been finalized when this runs.
        /// </summary>
        ~MockTranslatorRequestor()
        {
            Dispose(false);
        }

        /// <summary>
        /// Follows the standard dispose pattern: the tracer is disposed only on the explicit
        /// Dispose path (disposing true), and the flag is set on both paths so that a later call
        /// returns at the first check.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                tracer.Dispose();
                tracer = null;
            }

            _disposed = true;
        }

        public event EventHandler<GetIndividualIcronInfoEventArgs> GetIndividualIcronInfoEvent;
        public event EventHandler<SetIndividualIcronInfoEventArgs> SetIndividualIcronInfoEvent;
        
        /// <summary>
        /// Of its arguments, only the tracer is stored; the host name, serializer and processors
        /// are not kept by this constructor.
        /// </summary>
        public MockTranslatorRequestor(string hostName, ITracer tracer, IMessageSerializerDeserializer messageSerializerDeserializerRabbitMQ, IMessageProcessor messageProcessorSingle, IMessageProcessor messageProcessorAggregate)
        {
            this.tracer = tracer;
        }

        /// <summary>
        /// Ignores the request and calls f synchronously on the caller's thread, so the returned
        /// task is already complete. If f throws, SetResult is never reached and the exception
        /// leaves this method directly rather than as a faulted task.
        /// </summary>
        private Task<OutResponse> DoRequestSingle<InRequest, OutResponse>(InRequest request, Func<OutResponse> f)
        {
            var tcs = new TaskCompletionSource<OutResponse>();
            tcs.SetResult(f());
            return tcs.Task;
        }

        /// <summary>
        /// These typed overloads hand the request to the factory, so a mock builder can shape its
        /// response from it. Which overload a call binds to depends on the signature of the factory
        /// passed in.
        /// </summary>
        private Task<OutResponse> DoRequestSingle<OutResponse>(SetGPIORequest request, Func<SetGPIORequest, OutResponse> f)
        {
            var tcs = new TaskCompletionSource<OutResponse>();
            tcs.SetResult(f(request));
            return tcs.Task;
        }

        private Task<OutResponse> DoRequestSingle<OutResponse>(RebootRequest request, Func<RebootRequest, OutResponse> f)
        {
            var tcs = new TaskCompletionSource<OutResponse>();
            tcs.SetResult(f(request));
            return tcs.Task;
        }

        private Task<OutResponse> DoRequestSingle<OutResponse>(UpdateFirmwareRequest request, Func<UpdateFirmwareRequest, OutResponse> f)
        {
            var tcs = new TaskCompletionSource<OutResponse>();
            tcs.SetResult(f(request));
            return tcs.Task;
        }

		private Task<OutResponse> DoRequestSingle<OutResponse>(DeviceOrDeviceGroupInformationRequest request, Func<DeviceOrDeviceGroupInformationRequest, OutResponse> f)
		{
			var tcs = new TaskCompletionSource<OutResponse>();
			tcs.SetResult(f(request));
			return tcs.Task;
		}

		/// <summary>
		/// Wraps a response that is already built. OutResponse does not appear in the parameters,
		/// so it cannot be inferred and callers name it explicitly, as GetDevices does with
		/// DeviceOrDeviceGroupInformationResponse.
		/// </summary>
		private Task<DeviceOrDeviceGroupInformationResponse> DoRequestSingle<OutResponse>(DeviceOrDeviceGroupInformationRequest request, DeviceOrDeviceGroupInformationResponse response)
		{
			var tcs = new TaskCompletionSource<DeviceOrDeviceGroupInformationResponse>();
			tcs.SetResult(response);
			return tcs.Task;
		}

        /// <summary>
        /// Like the other group operations below, this passes a method group, so a fresh mock
        /// response is produced on each call rather than cached.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> Join(JoinRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockJoinResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> Leave(LeaveRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockLeaveResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> Switch(SwitchRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSwitchResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> Start(StartRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockStartResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> Stop(StopRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockStopResponse);
        }

        /// <summary>
        /// The SetGPIORequest overload of DoRequestSingle exists for this call, so the factory can
        /// take the request as its argument.
        /// </summary>
        public Task<SetGPIOResponse> SetGPIO(SetGPIORequest request)
        {
            return DoRequestSingle(request, SetGPIOResponse.MockGPIOResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetIP(SetIPRequest request)
        {
            return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetIPResponse);
        }

        public Task<RebootResponse> Reboot(RebootRequest request)
        {
            return DoRequestSingle(request, RebootResponse.MockRebootResponse);
        }

        public Task<UpdateFirmwareResponse> Update(UpdateFirmwareRequest request)
        {
            return DoRequestSingle(request, UpdateFirmwareResponse.MockUpdateFirmwareResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoFastswitch(SetVideoFastswitchRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetVideoFastswitchResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoWall(SetVideoWallRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetVideoWallResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetMultiview(SetMultiviewRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetMultiviewResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoGenlock(SetVideoGenlockRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetMultiviewResponse);
        }
        
        public Task<DeviceOrDeviceGroupInformationResponse> SetVideoGenlockScaling(SetVideoGenlockScalingRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetMultiviewResponse);
        }

        /// <summary>
        /// Calls that only need a generic success share Response.MockSuccessResponse.
        /// </summary>
        public Task<Response> IsSubscribed(IsSubscribedRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }

        public Task<Response> SetLayoutWindow(LayoutWindowRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }
        
        public Task<Response>SetLayoutSurface(LayoutSurfaceRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }

        /// <summary>
        /// Only request is forwarded; obj takes no part in building the result.
        /// </summary>
        public Task<Response> CreateLayout(TransportMessage obj, LayoutCreateRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }

        public Task<Response> DeleteLayout(LayoutDeleteRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }

        /// <summary>
        /// LayoutDescribeResponse has its own MockSuccessResponse, so the result has the describe
        /// response type rather than the plain Response.
        /// </summary>
        public Task<LayoutDescribeResponse> DescribeLayout(LayoutDescribeRequest request)
        {
            return DoRequestSingle(request, LayoutDescribeResponse.MockSuccessResponse);
        }

		/// <summary>
		/// Builds mock JSON from the request, turns it into a response with the IxtaRio
		/// deserializer through the out parameter, then uses the ready-response overload to return
		/// a completed task.
		/// </summary>
		public Task<DeviceOrDeviceGroupInformationResponse> GetDevices(DeviceOrDeviceGroupInformationRequest request)
		{
            var responseAsJson = DeviceOrDeviceGroupInformationResponse.MockGetDevicesResponseAsJson(request);

            MessageSerializerDeserializer.IxtaRio deserializer = new MessageSerializerDeserializer.IxtaRio();
            DeviceOrDeviceGroupInformationResponse response;
            deserializer.Deserialize<DeviceOrDeviceGroupInformationResponse>(responseAsJson, out response);
            return DoRequestSingle<DeviceOrDeviceGroupInformationResponse>(request, response);
        }

        /// <summary>
        /// Turns a seed into a 12-character uppercase hex string shaped like a MAC address. The
        /// (int) cast keeps the low 32 bits of the long, and the same seed always gives the same
        /// bytes. The first byte is forced to 0x02, which in the IEEE MAC layout marks a locally
        /// administered unicast address. Each byte becomes two hex digits with no separator, so
        /// {0x02, 0x1F, ...} becomes "021F...".
        /// </summary>
        private string GetRandomMacAddress(long seed)
        {
            Random random = new Random((int)seed);
            var buffer = new byte[6];
            random.NextBytes(buffer);
            buffer[0] = (byte)2;
            return string.Concat(buffer.Select(x => string.Format("{0}", x.ToString("X2"))).ToArray());
        }

        /// <summary>
        /// Produces mockRxDevices receivers followed by mockTxDevices transmitters. It takes one
        /// device of each kind from the mock JSON as a template, then rewrites the template's
        /// identity fields once per device and stores an independent copy.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> GetAllDeviceSettings(int mockRxDevices, int mockTxDevices, string prefix)
        {
            // The counts are passed to the JSON builder, but the device list it yields is
            // discarded below and only its first receiver and first transmitter are used.
            var responseAsJson = DeviceOrDeviceGroupInformationResponse.MockGetAllDeviceSettingsResponseAsJson(mockRxDevices, mockTxDevices);

            MessageSerializerDeserializer.IxtaRio deserializer = new MessageSerializerDeserializer.IxtaRio();
            DeviceOrDeviceGroupInformationResponse response;
            deserializer.Deserialize<DeviceOrDeviceGroupInformationResponse>(responseAsJson, out response);

            // First throws InvalidOperationException when no device matches, so the mock JSON must
            // contain at least one receiver and one transmitter.
            DeviceObject copyReceiverDevice = response.ResponseResult.Devices.First(x => x.IsReceiver);
            DeviceObject copyTransmitterDevice = response.ResponseResult.Devices.First(x => x.IsTransmitter);

            // The templates are captured before clearing, so they survive and the list ends up
            // holding only the generated devices.
            response.ResponseResult.Devices.Clear();

            for (int i = 0; i < mockRxDevices; i++)
            {
                // The seed mixes the loop index with the current ticks, so consecutive devices and
                // separate calls get different IDs.
                var deviceID = GetRandomMacAddress(i + DateTime.Now.Ticks);
                // With prefix "RX-" and ID "02A1B2C3D4E5", DeviceID and DeviceName become
                // "RX-02A1B2C3D4E5", while HostName and MacAddress keep the bare ID.
                copyReceiverDevice.DeviceID = string.Format("{0}{1}", prefix, deviceID);
                copyReceiverDevice.Configuration.DeviceName = string.Format("{0}{1}", prefix, deviceID);
                copyReceiverDevice.NetworkSettings.HostName = deviceID;
                copyReceiverDevice.NetworkInterface.MacAddress = deviceID;
                copyReceiverDevice.MockDevice = true;

                // last but not least, do this little trick to increase mock data equality
                var json = JsonConvert.SerializeObject(copyReceiverDevice);
                // Deserializing creates a new DeviceObject each time. Without this round trip,
                // every entry would be the same template instance and would show the last ID
                // written.
                response.ResponseResult.Devices.Add(JsonConvert.DeserializeObject<DeviceObject>(json));
            }

            // When a count is zero, its loop adds nothing and that kind of device is absent from
            // the result.
            for (int i = 0; i < mockTxDevices; i++)
            {
                // Offsetting by mockRxDevices moves the transmitter seeds past the index range
                // that the receiver loop used.
                var deviceID = GetRandomMacAddress(mockRxDevices + i + DateTime.Now.Ticks);
                copyTransmitterDevice.DeviceID = string.Format("{0}{1}", prefix, deviceID);
                copyTransmitterDevice.Configuration.DeviceName = string.Format("{0}{1}", prefix, deviceID);
                copyTransmitterDevice.NetworkSettings.HostName = deviceID; 
                copyTransmitterDevice.NetworkInterface.MacAddress = deviceID;
                copyTransmitterDevice.MockDevice = true;

                // last but not least, do this little trick to increase mock data equality
                var json = JsonConvert.SerializeObject(copyTransmitterDevice);
                response.ResponseResult.Devices.Add(JsonConvert.DeserializeObject<DeviceObject>(json));
            }



            // No caller request exists here, so a settings-level request is built only to satisfy
            // the overload; the overload ignores it and returns response as it is.
            return DoRequestSingle<DeviceOrDeviceGroupInformationResponse>(new DeviceOrDeviceGroupInformationRequest(TargetGroups.NONE,
                                                                            string.Empty,
                                                                            InformationSubsets.settings,
                                                                            InformationDepth.Top,
                                                                            InformationDetail.Attributes),
                                                                            response);
        }

        /// <summary>
        /// The layout, routing and Icron operations that follow each return the MockSuccessResponse
        /// of their own response type.
        /// </summary>
        public Task<ApplyLayoutResponse> ApplyLayout(ApplyLayoutRequest request)
        {
            return DoRequestSingle(request, ApplyLayoutResponse.MockSuccessResponse);
        }

        public Task<XYTakeClearResponse> XYTakeClear(XYTakeClearRequest request)
        {
            return DoRequestSingle(request, XYTakeClearResponse.MockSuccessResponse);
        }

        public Task<Response> CopySettingsFromSource(CopySettingsFromSourceRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }

        public Task<Response> SetIPs(SetIPsRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }

        public Task<GetIndividualIcronInfoResponse> GetIndividualIcronInfo(GetIndividualIcronInfoRequest request)
        {
            return DoRequestSingle(request, GetIndividualIcronInfoResponse.MockSuccessResponse);
        }

        public Task<SetIndividualIcronInfoResponse> SetIcronIP(SetIcronIPRequest request)
        {
            return DoRequestSingle(request, SetIndividualIcronInfoResponse.MockSuccessResponse);
        }

        public Task<Response> ClearDisplayArrays(ClearDisplayArraysRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }
        
        public Task<Response> ClearWindows(ClearWindowsRequest request)
        {
            return DoRequestSingle(request, Response.MockSuccessResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetScalerRequest(SetScalerRequest request)
        {
			return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetScalerResponse);
        }


        #region ISyncApiClientCalls Implementation

        /// <summary>
        /// Each Sync method blocks on Result. Every task here is completed before it is returned,
        /// so the call returns immediately and cannot wait on a network reply.
        /// </summary>
        public DeviceOrDeviceGroupInformationResponse JoinSync(JoinRequest request)
        {
            return Join(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse LeaveSync(LeaveRequest request)
        {
            return Leave(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SwitchSync(SwitchRequest request)
        {
            return Switch(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse StartSync(StartRequest request)
        {
            return Start(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse StopSync(StopRequest request)
        {
            return Stop(request).Result;
        }

        public SetGPIOResponse SetGPIOSync(SetGPIORequest request)
        {
            return SetGPIO(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetIPSync(SetIPRequest request)
        {
            return SetIP(request).Result;
        }

        public RebootResponse RebootSync(RebootRequest request)
        {
            return Reboot(request).Result;
        }

        public UpdateFirmwareResponse UpdateSync(UpdateFirmwareRequest request)
        {
            return Update(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetVideoFastswitchSync(SetVideoFastswitchRequest request)
        {
            return SetVideoFastswitch(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetVideoWallSync(SetVideoWallRequest request)
        {
            return SetVideoWall(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetVideoGenlockSync(SetVideoGenlockRequest request)
        {
            return SetVideoGenlock(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetVideoGenlockScalingSync(SetVideoGenlockScalingRequest request)
        {
            return SetVideoGenlockScaling(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetMultiviewSync(SetMultiviewRequest request)
        {
            return SetMultiview(request).Result;
        }

        public Response SetLayoutWindowSync(LayoutWindowRequest request)
        {
            return SetLayoutWindow(request).Result;
        }

        /// <summary>
        /// obj is passed through to CreateLayout, which does not use it.
        /// </summary>
        public Response CreateLayoutSync(TransportMessage obj, LayoutCreateRequest request)
        {
            return CreateLayout(obj, request).Result;
        }

        public Response DeleteLayoutSync(LayoutDeleteRequest request)
        {
            return DeleteLayout(request).Result;
        }

        public LayoutDescribeResponse DescribeLayoutSync(LayoutDescribeRequest request)
        {
            return DescribeLayout(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse GetDevicesSync(DeviceOrDeviceGroupInformationRequest request)
        {
            return GetDevices(request).Result;
        }

        /// <summary>
        /// Passes the counts and prefix on unchanged, so the same template and ID rules as in
        /// GetAllDeviceSettings apply.
        /// </summary>
        public DeviceOrDeviceGroupInformationResponse GetAllDeviceSettingsSync(int mockRxDevices, int mockTxDevices, string prefix)
        {
            return GetAllDeviceSettings(mockRxDevices, mockTxDevices, prefix).Result;
        }

        public ApplyLayoutResponse ApplyLayoutSync(ApplyLayoutRequest request)
        {
            return ApplyLayout(request).Result;
        }

        public XYTakeClearResponse XYTakeClearSync(XYTakeClearRequest request)
        {
            return XYTakeClear(request).Result;
        }

        public Response CopySettingsFromSourceSync(CopySettingsFromSourceRequest request)
        {
            return CopySettingsFromSource(request).Result;
        }

        public Response SetIPsSync(SetIPsRequest request)
        {
            return SetIPs(request).Result;
        }

        public GetIndividualIcronInfoResponse GetIndividualIcronInfoSync(GetIndividualIcronInfoRequest request)
        {
            return GetIndividualIcronInfo(request).Result;
        }
        
        public SetIndividualIcronInfoResponse SetIcronIPSync(SetIcronIPRequest request)
        {
            return SetIcronIP(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetScalerRequestSync(SetScalerRequest request)
        {
            return SetScalerRequest(request).Result;
        }

        /// <summary>
        /// Uses the same pattern as GetDevices: JSON derived from the request, deserialized by
        /// IxtaRio, then wrapped as a completed task.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> GetEDID(DeviceOrDeviceGroupInformationRequest request)
        {
            var responseAsJson = DeviceOrDeviceGroupInformationResponse.MockGetEDIDResponseAsJson(request);

            MessageSerializerDeserializer.IxtaRio deserializer = new MessageSerializerDeserializer.IxtaRio();
            DeviceOrDeviceGroupInformationResponse response;
            deserializer.Deserialize<DeviceOrDeviceGroupInformationResponse>(responseAsJson, out response);
            return DoRequestSingle<DeviceOrDeviceGroupInformationResponse>(request, response);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetEDID(SetEDIDRequest request)
        {
            return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetEDIDResponse);
        }

        public Task<DeviceOrDeviceGroupInformationResponse> SetProperty(SetPropertyRequest request)
        {
            return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockSetPropertyResponse);
        }

        /// <summary>
        /// Infrared and UART sends report success without any data being transmitted.
        /// </summary>
        public Task<SendInfraredResponse> SendInfrared(SendInfraredRequest request)
        {
            return DoRequestSingle(request, SendInfraredResponse.MockSuccessResponse);
        }

        /// <summary>
        /// The UART call uses the RS232 request and response types.
        /// </summary>
        public Task<SendRS232Response> SendUART(SendRS232Request request)
        {
            return DoRequestSingle(request, SendRS232Response.MockSuccessResponse);
        }

        /// <summary>
        /// A factory reset only returns its mock response; the state of this requestor is not
        /// changed.
        /// </summary>
        public Task<DeviceOrDeviceGroupInformationResponse> FactoryReset(FactoryResetRequest request)
        {
            return DoRequestSingle(request, DeviceOrDeviceGroupInformationResponse.MockFactoryResetResponse);
        }

        /// <summary>
        /// The EDID, property, infrared, UART, reset and clear Sync wrappers below read Result in
        /// the same way as those in the region above.
        /// </summary>
        public DeviceOrDeviceGroupInformationResponse GetEDIDSync(DeviceOrDeviceGroupInformationRequest request)
        {
            return GetEDID(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetEDIDSync(SetEDIDRequest request)
        {
            return SetEDID(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse SetPropertySync(SetPropertyRequest request)
        {
            return SetProperty(request).Result;
        }

        public SendInfraredResponse SendInfraredSync(SendInfraredRequest request)
        {
            return SendInfrared(request).Result;
        }

        public SendRS232Response SendUARTSync(SendRS232Request request)
        {
            return SendUART(request).Result;
        }

        public DeviceOrDeviceGroupInformationResponse FactoryResetSync(FactoryResetRequest request)
        {
            return FactoryReset(request).Result;
        }

        public Response ClearDisplayArraysSync(ClearDisplayArraysRequest request)
        {
            return ClearDisplayArrays(request).Result;
        }

        public Response ClearWindowsSync(ClearWindowsRequest request)
        {
            return ClearWindows(request).Result;
        }

        #endregion
    }
}
