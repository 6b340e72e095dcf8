/*
 * Wraps an IsAdminResponse; with CorrelationID and ReplyTo both empty, ShouldBroadcastToAll is
 * true.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class IsAdminResponseArgs : RequestArgs
	{
		public IsAdminResponse IsAdminResponse { get; set; }
	}
}
