/*
 * Identifies, by device ID, the device an infrared send message targets.
 */
namespace Echo.Messages
{
    public class SendInfraredObject
    {
        public string DeviceID { get; set; }

        public SendInfraredObject(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
