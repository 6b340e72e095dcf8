/*
 * Holds the ReplyTo and CorrelationID of a logs-count request. The constructor stores both values
 * as given, null included.
 */
using System;
using Echo.Messages.Requests;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetLogsCountRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;

        public GetLogsCountRequestArgs(string replyTo, string correlationID)
        {
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
