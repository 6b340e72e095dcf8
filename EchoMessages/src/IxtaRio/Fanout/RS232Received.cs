/*
 * Fanout message with a device ID, a data string and an integer StreamIndex, all stored without
 * validation.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class RS232Received
    {
        public string DeviceID;
        public string Data;
        public int StreamIndex;

        public RS232Received(string deviceID, string data, int streamIndex)
        {
            DeviceID = deviceID;
            Data = data;
            StreamIndex = streamIndex;
        }
    }
}
