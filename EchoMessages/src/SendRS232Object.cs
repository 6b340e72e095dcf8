/*
 * Identifies, by device ID, the device an RS232 send message targets.
 */
namespace Echo.Messages
{
    public class SendRS232Object
    {
        public string DeviceID { get; set; }

        public SendRS232Object(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
