/*
 * Carries one DeviceObject to create, plus the encrypted auth token held by BaseRequest.
 */
namespace Echo.Messages.Config.Requests
{
    public class CreateDeviceRequest : BaseRequest
    {
        public DeviceObject Device { get; set; }

        public CreateDeviceRequest(string encryptedAuthToken, DeviceObject device) : base(encryptedAuthToken)
        {
            Device = device;
        }
    }
}
