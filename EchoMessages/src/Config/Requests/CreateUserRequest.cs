/*
 * Carries a UserObject to create and its password as plain text, separate from the object, plus
 * BaseRequest's encrypted auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class CreateUserRequest : BaseRequest
    {
        public UserObject User { get; set; }
        public string PlainTextPassword { get; set; }

        public CreateUserRequest(string encryptedAuthToken, UserObject user, string plainTextPassword) : base(encryptedAuthToken)
        {
            User = user;
            PlainTextPassword = plainTextPassword;
        }
    }
}
