/*
 * Response reporting device, license and backup license counts; its only constructor passes
 * status, request ID and error to Response and starts all three counts at zero.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Licensing.Responses
{
    public class GetLicenseInfoResponse : Response
    {
        public int TotalDeviceCount;
        public int TotalLicenseCount;
        public int BackupLicenseCount;

        public GetLicenseInfoResponse(Statuses status,
                                  int? request_id,
                                  ResponseError error)
            : base(status, request_id, error)
        {
            TotalDeviceCount = 0;
            TotalLicenseCount = 0;
            BackupLicenseCount = 0;
        }
    }
}
