/*
 * Carries a UserUpdated result; leaving CorrelationID and ReplyTo empty makes ShouldBroadcastToAll
 * true.
 */
using Echo.Messages.Config.Fanout;

namespace Echo.Messages.Config.EventArgs.Fanout
{
	public class UserUpdatedArgs : RequestArgs
	{
		public UserUpdated Updated { get; set; }
	}
}
