/*
 * Reports a failure for one device as its ID, a Reasons value naming the kind of failure, and free
 * text.
 */
namespace Echo.Messages
{
    public class DeviceError
    {

        /// <summary>
        /// Reason has no string converter, unlike several other enums in these messages.
        /// </summary>
        public enum Reasons {
            DEVICE_DISCONNECTED,
            DEVICE_TYPE,
            INVALID_OPERATION,
            INVALID_STATE,
            IO_ERROR,
            REQUEST_TIMEOUT,
            RESOURCE_NOT_FOUND,
            DEVICE_TIMEOUT,
            DEVICE_NOT_FOUND
        }

        public string DeviceID { get; set; }
        public Reasons Reason { get; set; }
        public string Message { get; set; }

        public DeviceError(string device_id, Reasons reason, string message)
        {
            DeviceID = device_id;
            Reason = reason;
            Message = message;
        }
    }
}
