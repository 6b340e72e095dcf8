/*
 * Carries a list of layout ID strings to look up, plus BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetLayoutsByIDRequest : BaseRequest
    {
        public List<string> ID { get; set; }

        public GetLayoutsByIDRequest(string encryptedAuthToken, List<string> id) : base(encryptedAuthToken)
        {
            ID = id;
        }
    }
}
