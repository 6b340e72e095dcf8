/*
 * Carries a list of device ID strings to look up, plus BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetDevicesByIDRequest : BaseRequest
    {
        public List<string> ID { get; set; }

        public GetDevicesByIDRequest(string encryptedAuthToken, List<string> id) : base(encryptedAuthToken)
        {
            ID = id;
        }
    }
}
