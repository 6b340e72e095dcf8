/*
 * Fanout message carrying the device ID whose firmware update ended.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class FirmwareUpdateEnd
    {
        public string DeviceID;

        public FirmwareUpdateEnd(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
