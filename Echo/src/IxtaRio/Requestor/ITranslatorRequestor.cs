/*
 * Declares the client contract for sending translator commands and getting typed responses back.
 * Most operations come in pairs: a Task-returning method and a blocking Sync twin that takes the
 * same request type and returns the same response type, so callers choose whether to await or
 * block. IsSubscribed and SetLayoutSurface have only the asynchronous form. Helper returns a
 * TranslatorRequestor for broker-backed use and a MockTranslatorRequestor for offline use, both
 * through this interface, so code that depends on it can switch between them without change.
 */
namespace Echo.IxtaRio.Requestor
{
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;

    using Echo.Messages;
    using Echo.Messages.IxtaRio.EventArgs.Responses;
    using Echo.Messages.IxtaRio.Responses;
    using Echo.Messages.Aggregate.Requests;
    using Echo.Messages.Responses;
    using Echo.MessageSerializerDeserializer;
    using Echo.Tracing;

    using TransportMessage = Echo.MessageProcessor.TransportMessage;
    using Echo.Messages.Requests;
    using Echo.Messages.Config;
    using Echo.Messages.Aggregate.Responses;
    using Echo.MessageProcessor;

    /// <summary>
    /// Extends IDisposable. Helper builds the broker processors for each requestor it returns and
    /// keeps no reference to them or to the requestor, so the caller that resolves one is left to
    /// dispose it.
    /// </summary>
    public interface ITranslatorRequestor : IDisposable
    {
        /// <summary>
        /// Subscribers attach here for individual Icron info notifications. When these events are
        /// raised is decided by the implementation, not by this contract.
        /// </summary>
        event EventHandler<GetIndividualIcronInfoEventArgs> GetIndividualIcronInfoEvent;
        event EventHandler<SetIndividualIcronInfoEventArgs> SetIndividualIcronInfoEvent;

        Task<DeviceOrDeviceGroupInformationResponse> Join(JoinRequest request);

        /// <summary>
        /// Has no IsSubscribedSync counterpart, unlike most operations below, so a caller that
        /// needs a blocking result must wait on the returned task itself.
        /// </summary>
        Task<Response> IsSubscribed(IsSubscribedRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> Leave(LeaveRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> Start(StartRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> Stop(StopRequest request);

        Task<SetGPIOResponse> SetGPIO(SetGPIORequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetIP(SetIPRequest request);

        Task<RebootResponse> Reboot(RebootRequest request);

        Task<UpdateFirmwareResponse> Update(UpdateFirmwareRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetVideoFastswitch(SetVideoFastswitchRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetVideoWall(SetVideoWallRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetMultiview(SetMultiviewRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetVideoGenlock(SetVideoGenlockRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetVideoGenlockScaling(SetVideoGenlockScalingRequest request);

        Task<Response> SetLayoutWindow(LayoutWindowRequest request);

        /// <summary>
        /// SetLayoutSurface likewise has no Sync form, while SetLayoutWindow has
        /// SetLayoutWindowSync.
        /// </summary>
        Task<Response> SetLayoutSurface(LayoutSurfaceRequest request);

        /// <summary>
        /// Unlike the other layout calls, CreateLayout also takes a TransportMessage alongside the
        /// request. CreateLayoutSync keeps the same two parameters, so both must be supplied in
        /// either form.
        /// </summary>
        Task<Response> CreateLayout(TransportMessage obj, LayoutCreateRequest request);

        Task<Response> DeleteLayout(LayoutDeleteRequest request);

        Task<LayoutDescribeResponse> DescribeLayout(LayoutDescribeRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> GetDevices(DeviceOrDeviceGroupInformationRequest request);

        /// <summary>
        /// GetAllDeviceSettings takes two counts and a prefix instead of a request object, and its
        /// Sync twin keeps that same signature, so changing one means changing both.
        /// </summary>
        Task<DeviceOrDeviceGroupInformationResponse> GetAllDeviceSettings(int mockRxDevices, int mockTxDevices, string prefix);

        Task<DeviceOrDeviceGroupInformationResponse> GetEDID(DeviceOrDeviceGroupInformationRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetEDID(SetEDIDRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> SetProperty(SetPropertyRequest request);

        Task<DeviceOrDeviceGroupInformationResponse> Switch(SwitchRequest request);

        Task<SendInfraredResponse> SendInfrared(SendInfraredRequest request);

        /// <summary>
        /// SendUART takes and returns the RS232 message types; only the method name differs from
        /// them.
        /// </summary>
        Task<SendRS232Response> SendUART(SendRS232Request request);

        Task<DeviceOrDeviceGroupInformationResponse> FactoryReset(FactoryResetRequest request);

        Task<ApplyLayoutResponse> ApplyLayout(ApplyLayoutRequest request);

        Task<XYTakeClearResponse> XYTakeClear(XYTakeClearRequest request);

        Task<Response> CopySettingsFromSource(CopySettingsFromSourceRequest request);

        Task<Response> SetIPs(SetIPsRequest request);

        Task<GetIndividualIcronInfoResponse> GetIndividualIcronInfo(GetIndividualIcronInfoRequest request);

        /// <summary>
        /// SetIcronIP returns SetIndividualIcronInfoResponse, the response type whose name pairs
        /// with SetIndividualIcronInfoEvent above.
        /// </summary>
        Task<SetIndividualIcronInfoResponse> SetIcronIP(SetIcronIPRequest request);

        Task<Response> ClearDisplayArrays(ClearDisplayArraysRequest request);

        Task<Response> ClearWindows(ClearWindowsRequest request);

        /// <summary>
        /// The method name ends in Request and matches its parameter type SetScalerRequest; its
        /// blocking form is SetScalerRequestSync.
        /// </summary>
        Task<DeviceOrDeviceGroupInformationResponse> SetScalerRequest(SetScalerRequest request);

        /// <summary>
        /// The blocking counterparts begin here, and each returns the same response type as its
        /// asynchronous twin above. Adding an operation therefore means declaring it in both groups
        /// and implementing both in TranslatorRequestor and MockTranslatorRequestor.
        /// </summary>
        DeviceOrDeviceGroupInformationResponse JoinSync(JoinRequest request);

        DeviceOrDeviceGroupInformationResponse LeaveSync(LeaveRequest request);

        DeviceOrDeviceGroupInformationResponse StartSync(StartRequest request);

        DeviceOrDeviceGroupInformationResponse StopSync(StopRequest request);

        SetGPIOResponse SetGPIOSync(SetGPIORequest request);

        DeviceOrDeviceGroupInformationResponse SetIPSync(SetIPRequest request);

        RebootResponse RebootSync(RebootRequest request);

        UpdateFirmwareResponse UpdateSync(UpdateFirmwareRequest request);

        DeviceOrDeviceGroupInformationResponse SetVideoFastswitchSync(SetVideoFastswitchRequest request);

        DeviceOrDeviceGroupInformationResponse SetVideoWallSync(SetVideoWallRequest request);

        DeviceOrDeviceGroupInformationResponse SetMultiviewSync(SetMultiviewRequest request);

        DeviceOrDeviceGroupInformationResponse SetVideoGenlockSync(SetVideoGenlockRequest request);

        DeviceOrDeviceGroupInformationResponse SetVideoGenlockScalingSync(SetVideoGenlockScalingRequest request);

        /// <summary>
        /// The Sync group has its own order, not the asynchronous one; for example, GetEDIDSync and
        /// SetEDIDSync come after GetIndividualIcronInfoSync. Look up a twin by name rather than by
        /// position.
        /// </summary>
        Response SetLayoutWindowSync(LayoutWindowRequest request);

        Response CreateLayoutSync(TransportMessage obj, LayoutCreateRequest request);

        Response DeleteLayoutSync(LayoutDeleteRequest request);

        LayoutDescribeResponse DescribeLayoutSync(LayoutDescribeRequest request);

        DeviceOrDeviceGroupInformationResponse GetDevicesSync(DeviceOrDeviceGroupInformationRequest request);

        DeviceOrDeviceGroupInformationResponse GetAllDeviceSettingsSync(int mockRxDevices, int mockTxDevices, string prefix);

        ApplyLayoutResponse ApplyLayoutSync(ApplyLayoutRequest request);

        XYTakeClearResponse XYTakeClearSync(XYTakeClearRequest request);

        Response CopySettingsFromSourceSync(CopySettingsFromSourceRequest request);

        Response SetIPsSync(SetIPsRequest request);

        GetIndividualIcronInfoResponse GetIndividualIcronInfoSync(GetIndividualIcronInfoRequest request);

        SetIndividualIcronInfoResponse SetIcronIPSync(SetIcronIPRequest request);

        DeviceOrDeviceGroupInformationResponse SetScalerRequestSync(SetScalerRequest request);

        DeviceOrDeviceGroupInformationResponse GetEDIDSync(DeviceOrDeviceGroupInformationRequest request);

        DeviceOrDeviceGroupInformationResponse SetEDIDSync(SetEDIDRequest request);

        DeviceOrDeviceGroupInformationResponse SetPropertySync(SetPropertyRequest request);

        DeviceOrDeviceGroupInformationResponse SwitchSync(  SwitchRequest request);

        SendInfraredResponse SendInfraredSync(SendInfraredRequest request);

        SendRS232Response SendUARTSync(SendRS232Request request);

        DeviceOrDeviceGroupInformationResponse FactoryResetSync(FactoryResetRequest request);

        Response ClearDisplayArraysSync(ClearDisplayArraysRequest request);

        Response ClearWindowsSync(ClearWindowsRequest request);
    }
}
