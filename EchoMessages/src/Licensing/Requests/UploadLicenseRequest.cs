/*
 * Carries a license file's name and raw bytes; the array is stored without copying, so later
 * changes by the caller show through.
 */
namespace Echo.Messages.Licensing.Requests
{
    public class UploadLicenseRequest
    {
        public string FileName;
        public byte[] FileData;
        
        public UploadLicenseRequest(string fileName,
                                           byte[] fileData)
        {
            FileName = fileName;
            FileData = fileData;            
        }
    }
}
