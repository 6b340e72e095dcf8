/*
 * Fanout message carrying the device ID whose firmware update started.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class FirmwareUpdateStart
    {
        public string DeviceID;

        public FirmwareUpdateStart(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
