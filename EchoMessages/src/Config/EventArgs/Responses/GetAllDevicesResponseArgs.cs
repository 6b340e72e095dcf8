/*
 * Wraps a GetAllDevicesResponse; CorrelationID and ReplyTo come from the RequestArgs base.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetAllDevicesResponseArgs : RequestArgs
	{
		public GetAllDevicesResponse GetAllDevicesResponse { get; set; }
	}
}
