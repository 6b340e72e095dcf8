/*
 * Request with no payload; only the inherited token, correlation and reply-to fields apply.
 */
namespace Echo.Messages.Config.EventArgs.Requests
{
	public class ResetServiceAccountRequestArgs : RequestArgs
	{
	}
}
