/*
 * Carries a list of user group ID strings, named IDs, plus BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetUserGroupsByIDRequest : BaseRequest
    {
        public List<string> IDs { get; set; }

        public GetUserGroupsByIDRequest(string encryptedAuthToken, List<string> ids) : base(encryptedAuthToken)
        {
            IDs = ids;
        }
    }
}
