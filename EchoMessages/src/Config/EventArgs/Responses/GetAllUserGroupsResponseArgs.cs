/*
 * Wraps a GetAllUserGroupsResponse, exposed through the GetUserGroupsResponse property.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetAllUserGroupsResponseArgs : RequestArgs
	{
		public GetAllUserGroupsResponse GetUserGroupsResponse { get; set; }
	}
}
