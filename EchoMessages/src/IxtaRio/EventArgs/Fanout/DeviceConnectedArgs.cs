/*
 * Event payload holding the ID of a connected device, stored as given.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class DeviceConnectedArgs
    {
        public string DeviceID;
        public DeviceConnectedArgs(string deviceID)
        {
            this.DeviceID = deviceID;
        }
    }
}
