/*
 * Request pairing a list of device IDs with one AllowedStateEnum value, either AssignIP or
 * UseDHCP. The private setters mean only the constructor assigns them, though the list itself
 * stays mutable.
 */
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverUpdateDeviceStateRequest
    {
        public List<string> DeviceIDList { get; private set; }
        public AllowedStateEnum AllowedState { get; private set; }

        public AutoDiscoverUpdateDeviceStateRequest(List<string> deviceIDList, AllowedStateEnum allowedState)
        {
            DeviceIDList = deviceIDList;
            AllowedState = allowedState;
        }

        public enum AllowedStateEnum
        {
            AssignIP,
            UseDHCP
        }
    }
}
