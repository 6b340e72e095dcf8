/*
 * Only ReplyTo and CorrelationID, because GetLogsRequest itself has no fields to carry over.
 */
using System;


namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetLogsRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public GetLogsRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
