/*
 * Response whose DeviceCount neither constructor sets, so it stays at the int default of zero
 * until assigned; the parameterless form starts as PROCESSING with no request ID or error.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Licensing.Responses
{
    public class UploadLicenseResponse : Response
    {
        
        public int DeviceCount;

        public UploadLicenseResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            
        }

        public UploadLicenseResponse(Statuses status,
                                              int? request_id,
                                              ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
