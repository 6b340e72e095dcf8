/*
 * Holds a FileName only, the same single field as UploadConfigFilesRequest.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class UploadRXTXFirmwareRequest
    {

        public string FileName;

        public UploadRXTXFirmwareRequest(string fileName)
        {
            FileName = fileName;
        }

    }
}
