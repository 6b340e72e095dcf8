/*
 * Fanout message carrying only a device ID string, stored as given.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class I2C
    {
        public string DeviceID;

        public I2C(string deviceID)
        {
            this.DeviceID = deviceID;
        }
    }
}
