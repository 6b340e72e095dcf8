/*
 * Response holding a RedundantLicenseCount that both constructors start at zero. The parameterless
 * form gives PROCESSING status with no request ID or error; the other passes the caller's status,
 * request ID and error to Response.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Redundancy.Responses
{
    public class GetRedundantLicensingResponse : Response
    {
        public int RedundantLicenseCount;
        
        public GetRedundantLicensingResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            RedundantLicenseCount = 0;
        }

        public GetRedundantLicensingResponse(Statuses status,
                                              int? request_id,
                                              ResponseError error)
            : base(status, request_id, error)
        {
            RedundantLicenseCount = 0;
        }
    }
}
