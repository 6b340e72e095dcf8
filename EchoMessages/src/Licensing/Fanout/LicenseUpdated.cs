/*
 * Wraps one UploadLicenseResponse as a fanout message; LicenseUpdatedArgs has the same single
 * field and constructor shape.
 */
using Echo.Messages.Licensing.Responses;

namespace Echo.Messages.Licensing.Fanout
{
    public class LicenseUpdated
    {
        public UploadLicenseResponse UploadLicenseResponse;

        public LicenseUpdated(UploadLicenseResponse uploadLicenseResponse)
        {
            UploadLicenseResponse = uploadLicenseResponse;
        }
    }
}
