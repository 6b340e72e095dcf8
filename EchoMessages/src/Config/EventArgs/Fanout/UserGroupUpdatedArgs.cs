/*
 * Carries a UserGroupUpdated result, whose ID names the changed user group.
 */
using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	public class UserGroupUpdatedArgs : RequestArgs
	{
		public UserGroupUpdated Updated { get; set; }
	}
}
