/*
 * Wraps a GetAllDevicesNoLicenseResponse, reusing the RequestArgs base so responses keep routing
 * fields.
 */
namespace Echo.Messages.Config.EventArgs.Responses
{
	using Config.Responses;

	public class GetAllDevicesNoLicenseResponseArgs : RequestArgs
	{
		public GetAllDevicesNoLicenseResponse GetAllDevicesNoLicenseResponse { get; set; }
	}
}
