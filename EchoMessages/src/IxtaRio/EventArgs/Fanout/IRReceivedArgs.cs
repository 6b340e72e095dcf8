/*
 * Event payload pairing a device ID with a received data string, both kept unchanged.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class IRReceivedArgs
    {
        public string DeviceID;
        public string Data;
        public IRReceivedArgs(string deviceID, string data)
        {
            DeviceID = deviceID;
            Data = data;
        }
    }
}
