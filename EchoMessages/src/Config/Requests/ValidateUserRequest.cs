/*
 * Carries a user ID and a plain-text password, with no auth token and not derived from
 * BaseRequest.
 */
namespace Echo.Messages.Config.Requests
{
    public class ValidateUserRequest
    {
        public string UserID { get; set; }
        public string PlainTextPassword { get; set; }

        public ValidateUserRequest(string userID, string plainTextPassword)
        {
            UserID = userID;
            PlainTextPassword = plainTextPassword;
        }
    }
}
