/*
 * Wraps a UserGroupDeleted payload alongside the inherited token, correlation and reply-to fields.
 */
using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	public class UserGroupDeletedArgs : RequestArgs
	{
		public UserGroupDeleted Deleted { get; set; }
	}
}
