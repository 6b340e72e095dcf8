/*
 * Wraps a GetFactoryEDIDListResponse alongside the inherited auth token and routing fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetFactoryEDIDListResponseArgs : RequestArgs
	{
		public GetFactoryEDIDListResponse GetFactoryEDIDListResponse { get; set; }
	}
}
