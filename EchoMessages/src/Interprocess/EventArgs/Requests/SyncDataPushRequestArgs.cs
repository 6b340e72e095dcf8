/*
 * Carries the sender's IP, a zipped config directory as raw bytes, and reply routing. The byte
 * array is kept by reference, so later changes by the caller are visible here.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using System;

    public class SyncDataPushRequestArgs
    {
        public string SenderIP;
        public byte[] ZippedContentsOfConfigDirectory;
        public string ReplyTo;
        public string CorrelationID;

        public SyncDataPushRequestArgs(string senderIP, byte[] zippedContentsOfConfigDirectory, string replyTo, string correlationID)
        {
            this.SenderIP = senderIP;
            this.ZippedContentsOfConfigDirectory = zippedContentsOfConfigDirectory;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
