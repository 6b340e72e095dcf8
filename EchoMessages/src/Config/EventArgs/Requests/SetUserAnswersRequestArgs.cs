/*
 * Carries a list of UserObject.PasswordRecovery entries as a public field.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	public class SetUserAnswersRequestArgs : RequestArgs
	{
		public List<UserObject.PasswordRecovery> Questions;
	}
}
