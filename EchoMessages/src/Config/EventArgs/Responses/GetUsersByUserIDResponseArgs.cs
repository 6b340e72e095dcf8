/*
 * Wraps a GetUsersByUserIDResponse under the plain property name Response.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetUsersByUserIDResponseArgs : RequestArgs
	{
		public GetUsersByUserIDResponse Response { get; set; }
	}
}
