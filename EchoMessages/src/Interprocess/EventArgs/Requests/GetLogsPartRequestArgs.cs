/*
 * Mirrors GetLogsPartRequest, a GetLogsRequestID plus a Part number, and adds ReplyTo and
 * CorrelationID.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetLogsPartRequestArgs
    {

        public string GetLogsRequestID;
        /// <summary>
        /// Stored as given; no range or sign check is made here.
        /// </summary>
        public int Part;


        public string ReplyTo;
        public string CorrelationID;

        public GetLogsPartRequestArgs(string getLogsRequestID, int part, string replyTo, string correlationID)
        {
            GetLogsRequestID = getLogsRequestID;
            Part = part;

            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
