/*
 * Names the device a reboot message concerns, by its device ID.
 */
namespace Echo.Messages
{
    public class RebootObject
    {
        public string DeviceID { get; set; }

        public RebootObject(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
