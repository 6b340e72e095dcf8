/*
 * Event payload carrying the device ID whose firmware update started.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class FirmwareUpdateStartArgs
    {
        public string DeviceID;

        public FirmwareUpdateStartArgs(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
