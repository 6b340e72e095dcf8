/*
 * Event payload holding a disconnected device's ID, stored unchecked.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class DeviceDisconnectedArgs
    {
        public string DeviceID;
        public DeviceDisconnectedArgs(string deviceID)
        {
            DeviceID = deviceID;
        }
    }
}
