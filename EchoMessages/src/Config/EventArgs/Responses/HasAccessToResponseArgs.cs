/*
 * Wraps a HasAccessToResponse alongside the inherited token, correlation and reply-to fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class HasAccessToResponseArgs : RequestArgs
	{
		public HasAccessToResponse HasAccessToResponse { get; set; }
	}
}
