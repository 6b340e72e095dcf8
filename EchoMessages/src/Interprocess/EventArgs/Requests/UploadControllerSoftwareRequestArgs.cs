/*
 * Request payload with a file name, the ReplyTo channel and a CorrelationID, each assigned
 * unchanged from the constructor.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using System;

    public class UploadControllerSoftwareRequestArgs
    {
        public string FileName;
        public string ReplyTo;
        public string CorrelationID;

        public UploadControllerSoftwareRequestArgs(string fileName, string replyTo, string correlationID)
        {
            this.FileName = fileName;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
