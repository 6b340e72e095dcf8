/*
 * Wraps a ValidateUserResponse alongside the inherited token, correlation and reply-to fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class ValidateUserResponseArgs : RequestArgs
	{
		public ValidateUserResponse ValidateUserResponse { get; set; }
	}
}
