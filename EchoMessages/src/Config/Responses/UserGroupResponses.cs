/*
 * Wraps UserGroupObject groups in success-and-message replies for create, get-all and delete,
 * storing whatever object or list the caller passes.
 */
using Echo.Messages.Config;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class CreateUserGroupResponse : BaseResponse // <requirement>UserManagement/UserManager.cs</requirement>
    {
        /// <summary>
        /// Includes the two flags that mark the group as the system default user group or admin
        /// group.
        /// </summary>
        public UserGroupObject UserGroup { get; set; }
        public CreateUserGroupResponse(bool success, string message, UserGroupObject userGroup) : base(success, message)
        {
            UserGroup = userGroup;
        }
    }
    public class GetAllUserGroupsResponse : BaseResponse // <requirement>UserManagement/UserManager.cs</requirement>
    {
        public List<UserGroupObject> UserGroups { get; set; }
        public GetAllUserGroupsResponse(bool success, string message, List<UserGroupObject> userGroups) : base(success, message)
        {
            UserGroups = userGroups;
        }
    }

    /// <summary>
    /// Delete carries only success and message, so callers learn nothing about which groups were
    /// removed.
    /// </summary>
    public class DeleteUserGroupsByIDResponse : BaseResponse // <requirement>UserManagement/UserManager.cs</requirement>
    {
        public DeleteUserGroupsByIDResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
