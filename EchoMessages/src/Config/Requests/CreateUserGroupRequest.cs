/*
 * Carries one UserGroupObject to create, with the encrypted auth token that BaseRequest stores.
 */
namespace Echo.Messages.Config.Requests
{
    public class CreateUserGroupRequest : BaseRequest
    {
        public UserGroupObject UserGroup { get; set; }

        public CreateUserGroupRequest(string encryptedAuthToken, UserGroupObject userGroup) : base(encryptedAuthToken)
        {
            UserGroup = userGroup;
        }
    }
}
