/*
 * Holds a FileName only, with no byte payload of its own.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class UploadControllerSoftwareRequest
    {

        public string FileName;

        public UploadControllerSoftwareRequest(string fileName)
        {
            FileName = fileName;
        }

    }
}
