/*
 * Fanout message holding only a device ID, stored unchecked.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class DeviceDisconnected
    {
        public string DeviceID;

        public DeviceDisconnected(string deviceID)
        {
            DeviceID = deviceID;
        }
    }
}
