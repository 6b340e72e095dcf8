/*
 * Carries a user ID with old and new passwords as plain text, plus the encrypted auth token from
 * BaseRequest.
 */
namespace Echo.Messages.Config.Requests
{
    public class ChangeUserPasswordRequest : BaseRequest
    {
        public string OldPlainTextPassword { get; set; }
        public string NewPlainTextPassword { get; set; }
        public string UserID { get; set; }


        /// <summary>
        /// Argument order is old password, then new password, then user ID.
        /// </summary>
        public ChangeUserPasswordRequest(string encryptedAuthToken, string oldPlainTextPassword, string newPlainTextPassword, string userid) : base(encryptedAuthToken)
        {
            OldPlainTextPassword = oldPlainTextPassword;
            NewPlainTextPassword = newPlainTextPassword;
            UserID = userid;
        }
    }
}
