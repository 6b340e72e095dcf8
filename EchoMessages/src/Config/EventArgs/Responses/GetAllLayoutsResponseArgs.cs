/*
 * Wraps a GetAllLayoutsResponse alongside the inherited auth token and routing fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetAllLayoutsResponseArgs : RequestArgs
	{
		public GetAllLayoutsResponse GetAllLayoutsResponse { get; set; }
	}
}
