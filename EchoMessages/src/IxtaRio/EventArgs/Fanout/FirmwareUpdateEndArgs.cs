/*
 * Event payload carrying the device ID whose firmware update ended.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class FirmwareUpdateEndArgs
    {
        public string DeviceID;

        public FirmwareUpdateEndArgs(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
