/*
 * Holds a nullable int DebugLicense alongside the Response base fields.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetDebugLicenseResponse : Response
    {

        public int? DebugLicense;

        public GetDebugLicenseResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            DebugLicense = null;
        }


        public GetDebugLicenseResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
            // Neither constructor takes a license value and both leave it null. A sender must
            // assign the field after construction.
            DebugLicense = null;
        }
    }
}
