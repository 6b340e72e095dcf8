/*
 * Request payload with reply routing only: the ReplyTo channel and a CorrelationID, stored as
 * given.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using System;

    public class WriteConfigRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;

        public WriteConfigRequestArgs(string replyTo, string correlationID)
        {
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
