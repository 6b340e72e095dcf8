/*
 * Carries only the ReplyTo and CorrelationID strings for a status query, since GetStatusRequest
 * itself has no data.
 */
using System;

namespace Echo.Messages.XYSwitch.EventArgs.Requests
{
    public class GetStatusRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;

        public GetStatusRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
