/*
 * Holds only ReplyTo and CorrelationID, because DeleteConfigsRequest itself has no fields to
 * mirror.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class DeleteConfigsRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public DeleteConfigsRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
