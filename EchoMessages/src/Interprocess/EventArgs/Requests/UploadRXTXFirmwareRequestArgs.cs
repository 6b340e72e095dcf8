/*
 * Request payload naming one file together with the ReplyTo channel and a CorrelationID. All three
 * strings are stored exactly as passed.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using System;

    public class UploadRXTXFirmwareRequestArgs
    {
        public string FileName;
        public string ReplyTo; //The senders channel to receive replys on.
        public string CorrelationID;

        public UploadRXTXFirmwareRequestArgs(string fileName, string replyTo, string correlationID)
        {
            this.FileName = fileName;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
