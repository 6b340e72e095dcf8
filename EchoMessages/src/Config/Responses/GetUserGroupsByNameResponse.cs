/*
 * Returns a list of UserGroupObject entries, looked up by name, with BaseResponse's success flag
 * and message.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class GetUserGroupsByNameResponse : BaseResponse
    {
        public List<UserGroupObject> UserGroups { get; set; }

        public GetUserGroupsByNameResponse(bool success, string message, List<UserGroupObject> userGroups) : base(success, message)
        {
            UserGroups = userGroups;
        }
    }
}
