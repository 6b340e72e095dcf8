/*
 * Carries a list of user ID strings, named IDs, plus BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetUsersByIDRequest : BaseRequest
    {
        public List<string> IDs { get; set; }

        public GetUsersByIDRequest(string encryptedAuthToken, List<string> ids) : base(encryptedAuthToken)
        {
            IDs = ids;
        }
    }
}
