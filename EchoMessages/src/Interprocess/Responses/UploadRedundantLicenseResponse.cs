/*
 * Adds no fields. The parameterless constructor yields PROCESSING with null request_id and error;
 * the other forwards its three arguments to Response unchanged.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class UploadRedundantLicenseResponse : Response
    {

        public UploadRedundantLicenseResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }

        public UploadRedundantLicenseResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
