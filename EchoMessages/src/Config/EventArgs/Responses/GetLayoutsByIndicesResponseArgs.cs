/*
 * Wraps a GetLayoutsByIndicesResponse in the public field GetLayoutByIndexResponse.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetLayoutsByIndicesResponseArgs : RequestArgs
	{
		public GetLayoutsByIndicesResponse GetLayoutByIndexResponse;
	}
}
