/*
 * Request type with no fields; an instance carries nothing beyond its type.
 */
namespace Echo.Messages.Redundancy.Requests
{
    public class GetRedundantLicenseKeyFromBackupRequest
    {
        public GetRedundantLicenseKeyFromBackupRequest()
        {            
        }
    }
}
