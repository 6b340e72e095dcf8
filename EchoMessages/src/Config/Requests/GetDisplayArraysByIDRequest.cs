/*
 * Carries a list of display array ID strings to look up, plus BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetDisplayArraysByIDRequest : BaseRequest
    {
        public List<string> ID { get; set; }

        public GetDisplayArraysByIDRequest(string encryptedAuthToken, List<string> id) : base(encryptedAuthToken)
        {
            ID = id;
        }
    }
}
