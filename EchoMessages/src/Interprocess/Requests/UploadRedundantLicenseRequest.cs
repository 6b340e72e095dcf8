/*
 * Carries a FileName and the whole FileData byte array in one message, stored by reference.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class UploadRedundantLicenseRequest
    {

        public string FileName;
        public byte[] FileData;

        public UploadRedundantLicenseRequest(string fileName, byte[] fileData)
        {
            FileName = fileName;
            FileData = fileData;
        }

    }
}
