/*
 * Wraps a UserGroupAdded payload with the inherited RequestArgs routing fields.
 */
using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	public class UserGroupAddedArgs : RequestArgs
	{
		public UserGroupAdded Added { get; set; }
	}
}
