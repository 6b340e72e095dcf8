/*
 * Carries a list of license key strings in a Response.
 */
using Echo.Messages.Responses;
using System.Collections.Generic;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetRedundantLicenseKeyResponse : Response
    {

        public List<string> RedundantLicenseKeyList;

        public GetRedundantLicenseKeyResponse()
            : base(Statuses.PROCESSING, null, null)
        {
            RedundantLicenseKeyList = new List<string>();
        }

        public GetRedundantLicenseKeyResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
            // Both constructors create a fresh empty list, so the field is never null after
            // construction. Keys are added to it afterwards.
            RedundantLicenseKeyList = new List<string>();
        }
    }
}
