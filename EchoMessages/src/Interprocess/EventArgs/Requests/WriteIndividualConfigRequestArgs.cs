/*
 * Same shape as WriteConfigRequestArgs: only a ReplyTo channel and a CorrelationID, both assigned
 * straight from the constructor.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    using System;

    public class WriteIndividualConfigRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;

        public WriteIndividualConfigRequestArgs(string replyTo, string correlationID)
        {
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
