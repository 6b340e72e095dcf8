/*
 * Wraps a GetDevicesByIDResponse alongside the inherited correlation and reply-to fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetDevicesByIDResponseArgs : RequestArgs
	{
		public GetDevicesByIDResponse GetDevicesByIDResponse { get; set; }
	}
}
