/*
 * Carries a list of user group name strings, not IDs, plus the encrypted auth token that
 * BaseRequest stores.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetUserGroupsByNameRequest : BaseRequest
    {
        public List<string> UserGroupNames { get; set; }

        public GetUserGroupsByNameRequest(string encryptedAuthToken, List<string> userGroupNames) : base(encryptedAuthToken)
        {
            UserGroupNames = userGroupNames;
        }
    }
}
