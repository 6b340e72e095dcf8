/*
 * Reports a device count, as a public int field, along with BaseResponse's success flag and
 * message.
 */
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class DeviceTotalUpdated : BaseResponse
    {
        public int TotalDevices;

        public DeviceTotalUpdated(bool success, string message, int totalDevices) : base(success, message)
        {
            this.TotalDevices = totalDevices;
        }
    }
}
