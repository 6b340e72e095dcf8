/*
 * Fanout message pairing a device ID with a received data string, both unchanged.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class IRReceived
    {
        public string DeviceID;
        public string Data;

        public IRReceived(string deviceID, string data)
        {
            DeviceID = deviceID;
            Data = data;
        }
    }
}
