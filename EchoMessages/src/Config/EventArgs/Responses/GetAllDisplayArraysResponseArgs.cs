/*
 * Wraps a GetAllDisplayArraysResponse, exposed through the GetAllDisplayArraysReponse property.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetAllDisplayArraysResponseArgs : RequestArgs
	{
		public GetAllDisplayArraysResponse GetAllDisplayArraysReponse { get; set; }
	}
}
