/*
 * Carries a UserLockout result, whose ID field holds the affected user's ID.
 */
using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	public class UserLockoutArgs : RequestArgs
	{
		public UserLockout Lockout { get; set; }
	}
}
