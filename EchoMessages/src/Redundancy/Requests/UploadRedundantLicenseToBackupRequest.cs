/*
 * Carries a license file's name and bytes, stored as passed; the array is not copied, so caller
 * changes show through.
 */
namespace Echo.Messages.Redundancy.Requests
{
    public class UploadRedundantLicenseToBackupRequest
    {
        public string FileName;
        public byte[] FileData;

        public UploadRedundantLicenseToBackupRequest(string fileName,
                                           byte[] fileData)
        {
            FileName = fileName;
            FileData = fileData;
        }
    }
}
