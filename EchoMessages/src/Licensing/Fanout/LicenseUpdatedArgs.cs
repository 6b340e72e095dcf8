/*
 * Event arguments wrapping one UploadLicenseResponse, matching the field and constructor of
 * LicenseUpdated.
 */
using Echo.Messages.Licensing.Responses;

namespace Echo.Messages.Licensing.Fanout
{
    public class LicenseUpdatedArgs
    {
        public UploadLicenseResponse UploadLicenseResponse;

        public LicenseUpdatedArgs(UploadLicenseResponse uploadLicenseResponse)
        {
            UploadLicenseResponse = uploadLicenseResponse;
        }
    }
}
