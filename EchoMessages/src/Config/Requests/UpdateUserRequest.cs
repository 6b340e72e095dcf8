/*
 * Carries a UserObject to update, plus BaseRequest's encrypted auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class UpdateUserRequest : BaseRequest
    {
        public UserObject User { get; set; }

        public UpdateUserRequest(string encryptedAuthToken, UserObject user) : base(encryptedAuthToken)
        {
            User = user;
        }
    }
}
