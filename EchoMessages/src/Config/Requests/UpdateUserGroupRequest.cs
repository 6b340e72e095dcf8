/*
 * Carries a UserGroupObject to update, plus the encrypted auth token that BaseRequest stores.
 */
namespace Echo.Messages.Config.Requests
{
    public class UpdateUserGroupRequest : BaseRequest
    {
        public UserGroupObject UserGroup { get; set; }

        public UpdateUserGroupRequest(string encryptedAuthToken, UserGroupObject userGroup) : base(encryptedAuthToken)
        {
            UserGroup = userGroup;
        }
    }
}
