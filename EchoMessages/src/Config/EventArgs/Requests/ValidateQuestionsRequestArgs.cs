/*
 * Carries UserObject.PasswordRecovery entries, the same element type SetUserAnswersRequestArgs
 * uses.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.EventArgs.Requests
{
	public class ValidateQuestionsRequestArgs : RequestArgs
	{
		public List<UserObject.PasswordRecovery> Questions { get; set; }
	}
}
