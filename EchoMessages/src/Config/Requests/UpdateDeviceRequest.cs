/*
 * Carries a DeviceObject, a Sender string and a WriteNow flag, plus BaseRequest's encrypted auth
 * token.
 */
namespace Echo.Messages.Config.Requests
{
    public class UpdateDeviceRequest : BaseRequest
    {
        public string Sender { get; set; }
        public DeviceObject Device { get; set; }
        public bool WriteNow { get; set; }

        /// <summary>
        /// writeNow defaults to false when the caller omits it.
        /// </summary>
        public UpdateDeviceRequest(string encryptedAuthToken, string sender, DeviceObject device, bool writeNow = false) : base(encryptedAuthToken)
        {
            Sender = sender;
            Device = device;
            WriteNow = writeNow;
        }

    }
}
