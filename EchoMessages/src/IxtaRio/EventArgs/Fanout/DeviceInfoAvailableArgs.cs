/*
 * Event payload carrying one device ID string, accepted without validation.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class DeviceInfoAvailableArgs
    {
        public string DeviceID;
        public DeviceInfoAvailableArgs(string deviceID)
        {
            DeviceID = deviceID;
        }
    }
}
