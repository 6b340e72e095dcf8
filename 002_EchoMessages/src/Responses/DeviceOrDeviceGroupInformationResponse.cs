using System.Collections.Generic;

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
