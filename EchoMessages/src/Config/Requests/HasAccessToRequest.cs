/*
 * Carries a list of device ID strings in a public field, plus BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;
namespace Echo.Messages.Config.Requests
{
    public class HasAccessToRequest : BaseRequest
    {
        public List<string> DeviceIDs;

        public HasAccessToRequest(string encryptedAuthToken, List<string> deviceIDs) : base(encryptedAuthToken)
        {
            this.DeviceIDs = deviceIDs;
        }
    }
}
