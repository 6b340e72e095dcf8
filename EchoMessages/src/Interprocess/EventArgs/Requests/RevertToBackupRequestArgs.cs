/*
 * Request payload with reply routing only: the ReplyTo channel and a CorrelationID, both stored as
 * given.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using System;

    public class RevertToBackupRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;

        public RevertToBackupRequestArgs(string replyTo, string correlationID)
        {
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
