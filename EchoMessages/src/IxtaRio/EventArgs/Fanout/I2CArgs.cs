/*
 * Event payload carrying only a device ID string, stored as given.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class I2CArgs
    {
        public string DeviceID;
        public I2CArgs(string deviceID)
        {
            this.DeviceID = deviceID;
        }
    }
}
