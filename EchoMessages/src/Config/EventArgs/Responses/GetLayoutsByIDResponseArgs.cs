/*
 * Wraps a GetLayoutsByIDResponse alongside the inherited correlation ID and reply-to destination.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetLayoutsByIDResponseArgs : RequestArgs
	{
		public GetLayoutsByIDResponse GetLayoutsByIDResponse { get; set; }
	}
}
