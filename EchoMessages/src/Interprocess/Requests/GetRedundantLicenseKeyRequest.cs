/*
 * Field-less request; only its type name carries meaning.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class GetRedundantLicenseKeyRequest
    {

        public GetRedundantLicenseKeyRequest()
        {
        }

    }
}
