/*
 * Wraps a GetUserGroupsByIDResponse alongside the inherited token, correlation and reply-to
 * fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetUserGroupsByIDResponseArgs : RequestArgs
	{
		public GetUserGroupsByIDResponse GetUserGroupsByIDResponse { get; set; }
	}
}
