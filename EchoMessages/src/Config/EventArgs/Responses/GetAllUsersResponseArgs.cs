/*
 * Wraps a GetAllUsersResponse, exposed through the GetUsersResponse property.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetAllUsersResponseArgs : RequestArgs
	{
		public GetAllUsersResponse GetUsersResponse { get; set; }
	}
}
