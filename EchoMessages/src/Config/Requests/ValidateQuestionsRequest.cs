/*
 * Carries a list of UserObject.PasswordRecovery entries to check, named Questions, plus
 * BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class ValidateQuestionsRequest : BaseRequest
    {
        public List<UserObject.PasswordRecovery> Questions;

        public ValidateQuestionsRequest( string encryptedAuthToken, List<UserObject.PasswordRecovery> questions) : base( encryptedAuthToken)
        {
            this.Questions = questions;
        }
    }
}
