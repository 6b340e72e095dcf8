using System;
using System.Collections.Generic;
using System.Linq;
using Echo.Messages.Requests;

namespace Echo.Messages.Responses
{
    /// <summary>
    /// Reply to "get &lt;target&gt; device|edid|settings" and to the commands that answer with the
    /// devices they changed: result {"devices":[...], "error":[...]}.
    /// </summary>
    public class DeviceOrDeviceGroupInformationResponse : Response
    {
        public Result ResponseResult;

        public DeviceOrDeviceGroupInformationResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        /// <summary>
        /// The reply given for a device that is not known or not connected.
        /// </summary>
        public static DeviceOrDeviceGroupInformationResponse ErrorDisconnectedResponse()
        {
            return new DeviceOrDeviceGroupInformationResponse(Statuses.ERROR, null, new Result(new List<DeviceObject>(), null),
                new ResponseError(ResponseError.Errors.INVALID_STATE, "Device disconnected"));
        }

        // Canned replies for the mock translator requestor: the commands succeed and change nothing.
        public static DeviceOrDeviceGroupInformationResponse MockJoinResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockLeaveResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSwitchResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockStartResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockStopResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSetIPResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSetVideoFastswitchResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSetVideoWallResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSetMultiviewResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSetScalerResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSetEDIDResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockSetPropertyResponse() { return MockSuccessResponse(); }
        public static DeviceOrDeviceGroupInformationResponse MockFactoryResetResponse() { return MockSuccessResponse(); }

        public new static DeviceOrDeviceGroupInformationResponse MockSuccessResponse()
        {
            return new DeviceOrDeviceGroupInformationResponse(Statuses.SUCCESS, null, new Result(new List<DeviceObject>(), null), null);
        }

        /// <summary>
        /// The request's mock receivers and transmitters, as the control server would send them.
        /// </summary>
        public static string MockGetDevicesResponseAsJson(DeviceOrDeviceGroupInformationRequest request)
        {
            return MockDevicesJson(request.MockRxDevices, request.MockTxDevices);
        }

        /// <summary>
        /// The target's EDID, in the transmitter's HDMI decoder node.
        /// </summary>
        public static string MockGetEDIDResponseAsJson(DeviceOrDeviceGroupInformationRequest request)
        {
            return MockReplyJson(MockTransmitterJson.Replace("DEVICE_ID", string.IsNullOrEmpty(request.Target) ? "MOCKTX0" : request.Target));
        }

        /// <summary>
        /// At least one receiver and one transmitter, which callers use as templates.
        /// </summary>
        public static string MockGetAllDeviceSettingsResponseAsJson(int mockRxDevices, int mockTxDevices)
        {
            return MockDevicesJson(Math.Max(1, mockRxDevices), Math.Max(1, mockTxDevices));
        }

        private const string MockStreamsJson = "\"streams\":[{\"type\":\"HDMI\",\"index\":0,\"configuration\":{\"address\":\"239.1.1.1\",\"enable\":true},\"status\":{\"state\":\"STREAMING\"}}]," +
            "\"subscriptions\":[{\"type\":\"HDMI\",\"index\":0,\"configuration\":{\"address\":\"239.1.1.1\",\"enable\":true},\"status\":{\"state\":\"STREAMING\"}}]";
        private const string MockReceiverJson = "{\"device_id\":\"DEVICE_ID\",\"identity\":{\"engine\":\"BLUERIVER_NT\",\"firmware_version\":\"4.1.0\",\"is_receiver\":true,\"is_transmitter\":false}," +
            "\"configuration\":{\"device_name\":\"DEVICE_ID\"},\"status\":{\"active\":true}," + MockStreamsJson + ",\"nodes\":[]}";
        private const string MockTransmitterJson = "{\"device_id\":\"DEVICE_ID\",\"identity\":{\"engine\":\"BLUERIVER_NT\",\"firmware_version\":\"4.1.0\",\"is_receiver\":false,\"is_transmitter\":true}," +
            "\"configuration\":{\"device_name\":\"DEVICE_ID\"},\"status\":{\"active\":true}," + MockStreamsJson + "," +
            "\"nodes\":[{\"type\":\"HDMI_DECODER\",\"index\":0,\"configuration\":{\"edid\":\"00FFFFFFFFFFFF00\",\"hdcp_support_enable\":true,\"hdcp_22_support_disable\":false},\"status\":{},\"inputs\":[{\"name\":\"main\",\"index\":0,\"configuration\":{\"source\":{\"value\":0}}}]}]}";

        private static string MockDevicesJson(int receivers, int transmitters)
        {
            var devices = Enumerable.Range(0, Math.Max(0, receivers)).Select(i => MockReceiverJson.Replace("DEVICE_ID", "MOCKRX" + i))
                .Concat(Enumerable.Range(0, Math.Max(0, transmitters)).Select(i => MockTransmitterJson.Replace("DEVICE_ID", "MOCKTX" + i)));
            return MockReplyJson(string.Join(",", devices));
        }

        private static string MockReplyJson(string devices)
        {
            return "{\"status\":\"SUCCESS\",\"request_id\":null,\"result\":{\"devices\":[" + devices + "]},\"error\":null}";
        }

        /// <summary>
        /// The devices answered for, and the per-device errors of a command that reached several.
        /// </summary>
        public class Result
        {
            public List<DeviceObject> Devices { get; set; }
            public List<DeviceError> Error { get; set; }

            public Result(List<DeviceObject> devices, List<DeviceError> error)
            {
                Devices = devices;
                Error = error;
            }
        }
    }
}
