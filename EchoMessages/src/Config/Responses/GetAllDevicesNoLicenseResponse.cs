/*
 * Success-and-message reply carrying a device list, shaped like GetAllDevicesResponse; the given
 * list is stored as is.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class GetAllDevicesNoLicenseResponse : BaseResponse
    {
        public List<DeviceObject> Devices { get; set; }
        public GetAllDevicesNoLicenseResponse(bool success, string message, List<DeviceObject> devices) : base(success, message)
        {
            Devices = devices;
        }
    }
}
