/*
 * Mirrors GetLogsDeleteRequest's single GetLogsRequestID and adds ReplyTo and CorrelationID. All
 * three strings are stored unchecked.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetLogsDeleteRequestArgs
    {

        public string GetLogsRequestID;

        public string ReplyTo;
        public string CorrelationID;

        public GetLogsDeleteRequestArgs(string getLogsRequestID, string replyTo, string correlationID)
        {
            GetLogsRequestID = getLogsRequestID;

            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
