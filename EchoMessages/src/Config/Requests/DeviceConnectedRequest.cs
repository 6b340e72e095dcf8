/*
 * Carries a DeviceObject and an encrypted auth token in its own public field, since it does not
 * derive from BaseRequest.
 */
namespace Echo.Messages.Config.Requests
{
    public class DeviceConnectedRequest
    {
        public string EncryptedAuthToken;
        public DeviceObject Device;

        public DeviceConnectedRequest(string encryptedAuthToken, DeviceObject device)
        {
            this.EncryptedAuthToken = encryptedAuthToken;
            this.Device = device;
        }
    }
}
