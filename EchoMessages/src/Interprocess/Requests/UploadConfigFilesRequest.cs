/*
 * Carries only a FileName; no file bytes travel in this message.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class UploadConfigFilesRequest
    {

        public string FileName;

        public UploadConfigFilesRequest(string fileName)
        {
            FileName = fileName;
        }

    }
}
