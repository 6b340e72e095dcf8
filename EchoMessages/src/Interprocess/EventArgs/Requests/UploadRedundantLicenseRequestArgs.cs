/*
 * Carries a file's name and its full contents in memory, alongside reply routing. FileData holds
 * the caller's array, not a copy.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class UploadRedundantLicenseRequestArgs
    {
        public string FileName;
        public byte[] FileData;
        public string ReplyTo;
        public string CorrelationID;

        public UploadRedundantLicenseRequestArgs(string fileName, byte[] fileData, string replyTo, string correlationID)
        {
            this.FileName = fileName;
            this.FileData = fileData;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
