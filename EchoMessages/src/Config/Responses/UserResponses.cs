/*
 * Wraps UserObject users in success-and-message replies for create, get-all, delete and password
 * change; the constructors keep the given object or list as is.
 */
using Echo.Messages.Config;
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class CreateUserResponse : BaseResponse // <requirement>UserManagement/UserManager.cs</requirement>
    {
        /// <summary>
        /// A full UserObject, so the reply carries its salt-and-hash lists and recovery answers
        /// along with the contact fields.
        /// </summary>
        public UserObject User { get; set; }
        public CreateUserResponse(bool success, string message, UserObject user) : base(success, message)
        {
            User = user;
        }
    }

    public class GetAllUsersResponse : BaseResponse // <requirement>UserManagement/UserManager.cs</requirement>
    {
        public List<UserObject> Users { get; set; }
        public GetAllUsersResponse(bool success, string message, List<UserObject> users) : base(success, message)
        {
            Users = users;
        }
    }

    public class DeleteUsersByIDResponse : BaseResponse // <requirement>UserManagement/UserManager.cs</requirement>
    {
        public DeleteUsersByIDResponse(bool success, string message) : base(success, message)
        {
        }
    }

    /// <summary>
    /// Reports only whether the change worked and a message; no new hash or time is returned.
    /// </summary>
    public class ChangeUserPasswordResponse : BaseResponse // <requirement>UserManagement/UserManager.cs</requirement>
    {
        public ChangeUserPasswordResponse(bool success, string message) : base(success, message)
        {
        }
    }
}
