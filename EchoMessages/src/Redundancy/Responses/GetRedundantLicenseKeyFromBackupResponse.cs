/*
 * Response holding a LicenseKey string that both constructors set to empty rather than null. The
 * parameterless form starts as PROCESSING with no request ID or error; the other takes those from
 * the caller.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Redundancy.Responses
{
    public class GetRedundantLicenseKeyFromBackupResponse : Response
    {
        public string LicenseKey;

        public GetRedundantLicenseKeyFromBackupResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            LicenseKey = string.Empty;
        }

        public GetRedundantLicenseKeyFromBackupResponse(Statuses status,
                                              int? request_id,
                                              ResponseError error)
            : base(status, request_id, error)
        {
            LicenseKey = string.Empty;
        }
    }
}
