/*
 * Carries a list of UserObject.PasswordRecovery entries in a field named Questions, plus
 * BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class SetUserAnswersRequest : BaseRequest
    {
        public List<UserObject.PasswordRecovery> Questions;

        public SetUserAnswersRequest(string encryptedAuthToken, List<UserObject.PasswordRecovery> questions) : base(encryptedAuthToken)
        {
            this.Questions = questions;
        }
    }
}
