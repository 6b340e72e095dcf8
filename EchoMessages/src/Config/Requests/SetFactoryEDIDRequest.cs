/*
 * Carries a device ID and a FactoryEDID string plus BaseRequest's auth token; the constructor
 * takes deviceID before factoryEDID.
 */
namespace Echo.Messages.Config.Requests
{
    public class SetFactoryEDIDRequest : BaseRequest
    {
        public string FactoryEDID;
        public string DeviceID;

        public SetFactoryEDIDRequest(string encryptedAuthToken, string deviceID, string factoryEDID) : base(encryptedAuthToken)
        {
            this.FactoryEDID = factoryEDID;
            this.DeviceID = deviceID;
        }

    }
}
