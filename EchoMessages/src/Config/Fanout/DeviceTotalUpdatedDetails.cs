/*
 * Reports a list of DeviceMock entries, each pairing a device ID with an IsMock flag, along with
 * BaseResponse's success flag and message.
 */
using Echo.Messages.Config.Responses;
using System.Collections.Generic;

namespace Echo.Messages.Config.Fanout
{
    public class DeviceTotalUpdatedDetails : BaseResponse
    {
        public List<DeviceMock> DeviceMockList;

        public DeviceTotalUpdatedDetails(bool success, string message, List<DeviceMock> deviceMockList) : base(success, message)
        {
            this.DeviceMockList = deviceMockList;
        }

        /// <summary>
        /// Nested, so outside code must name it DeviceTotalUpdatedDetails.DeviceMock.
        /// </summary>
        public class DeviceMock
        {
            public string DeviceID;
            public bool IsMock;
            public DeviceMock(string deviceID, bool isMock)
            {
                DeviceID = deviceID;
                IsMock = isMock;
            }
        }
    }

}
