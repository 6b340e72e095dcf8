/*
 * Wraps a GetUsersByIDResponse alongside the inherited token, correlation and reply-to fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetUsersByIDResponseArgs : RequestArgs
	{
		public GetUsersByIDResponse GetUsersByIDResponse { get; set; }
	}
}
