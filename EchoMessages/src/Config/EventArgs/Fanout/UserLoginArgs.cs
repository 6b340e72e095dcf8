/*
 * Carries a UserLogin result, whose ID field holds the user's ID.
 */
using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	public class UserLoginArgs : RequestArgs
	{
		public UserLogin Login { get; set; }
	}
}
