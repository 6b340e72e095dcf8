/*
 * Event payload with a device ID, a received data string and an integer StreamIndex. None are
 * validated, so a negative index passes through.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class RS232ReceivedArgs
    {
        public string DeviceID;
        public string Data;
        public int StreamIndex;
        public RS232ReceivedArgs(string deviceID, string data, int streamIndex)
        {
            DeviceID = deviceID;
            Data = data;
            StreamIndex = streamIndex;
        }
    }
}
