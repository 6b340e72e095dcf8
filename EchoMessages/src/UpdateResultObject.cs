/*
 * Carries the device ID that an update result refers to.
 */
namespace Echo.Messages
{
    public class UpdateResultObject
    {
        public string DeviceID { get; set; }

        public UpdateResultObject(string device_id)
        {
            DeviceID = device_id;
        }
    }
}
