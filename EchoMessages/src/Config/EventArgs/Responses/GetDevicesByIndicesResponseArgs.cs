/*
 * Wraps a GetDevicesByIndicesResponse in a public field rather than a property.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetDevicesByIndicesResponseArgs : RequestArgs
	{
		public GetDevicesByIndicesResponse GetDevicesByIndicesResponse;
	}
}
