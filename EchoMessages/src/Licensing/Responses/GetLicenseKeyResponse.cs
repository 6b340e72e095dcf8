/*
 * Response holding license key strings. The parameterless constructor yields a PROCESSING status
 * with no request ID or error; both constructors start LicenseKeyList as an empty, non-null list,
 * so callers can add keys without a null check.
 */
using System.Collections.Generic;
using Echo.Messages.Responses;

namespace Echo.Messages.Licensing.Responses
{
    public class GetLicenseKeyResponse : Response
    {
        public List<string> LicenseKeyList;

        public GetLicenseKeyResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            LicenseKeyList = new List<string>();
        }

        public GetLicenseKeyResponse(Statuses status,
                                  int? request_id,
                                  ResponseError error)
            : base(status, request_id, error)
        {
            LicenseKeyList = new List<string>();
        }
    }
}
