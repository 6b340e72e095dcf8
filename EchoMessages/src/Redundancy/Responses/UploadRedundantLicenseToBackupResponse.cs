/*
 * Response with no added fields. The parameterless constructor gives PROCESSING status with no
 * request ID or error; the other forwards the caller's status, request ID and error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Redundancy.Responses
{
    public class UploadRedundantLicenseToBackupResponse : Response
    {
        public UploadRedundantLicenseToBackupResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            
        }

        public UploadRedundantLicenseToBackupResponse(Statuses status,
                                              int? request_id,
                                              ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
