/*
 * Carries a device ID string and an IcronObject, plus BaseRequest's encrypted auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class UpdateIcronRequest : BaseRequest
    {
        public string DeviceID;
        public IcronObject Icron;

        public UpdateIcronRequest(string encryptedAuthToken, string deviceID, IcronObject icron) : base(encryptedAuthToken)
        {
            this.DeviceID = deviceID;
            this.Icron = icron;
        }
    }
}
