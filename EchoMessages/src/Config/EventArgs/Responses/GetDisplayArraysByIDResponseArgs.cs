/*
 * Wraps a GetDisplayArrayByIDResponse, exposed through the GetDisplayArraysByIDResponse property.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetDisplayArraysByIDResponseArgs : RequestArgs
	{
		public GetDisplayArrayByIDResponse GetDisplayArraysByIDResponse { get; set; }
	}
}
