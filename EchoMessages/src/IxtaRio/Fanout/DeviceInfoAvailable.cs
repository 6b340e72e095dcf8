/*
 * Fanout message carrying one device ID string, stored as given.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class DeviceInfoAvailable
    {
        public string DeviceID;

        public DeviceInfoAvailable(string deviceID)
        {
            DeviceID = deviceID;
        }
    }
}
