/*
 * Request listing the device IDs to query. The list is stored by reference, so later edits by the
 * caller show through.
 */
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverGetDeviceInfoRequest
    {
        public List<string> DeviceIDList;
        public AutoDiscoverGetDeviceInfoRequest(List<string> deviceIDList)
        {
            this.DeviceIDList = deviceIDList;
        }
    }
}
