/*
 * Fanout message holding only a device ID, stored as given.
 */
using Newtonsoft.Json;

namespace Echo.Messages.IxtaRio.Fanout
{
    public class DeviceConnected
    {
        public string DeviceID;

        public DeviceConnected(string deviceID)
        {
            this.DeviceID = deviceID;
        }
    }
}
