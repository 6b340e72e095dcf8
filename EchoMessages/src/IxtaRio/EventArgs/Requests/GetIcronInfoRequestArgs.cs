/*
 * Event payload carrying the ReplyTo and CorrelationID strings of a request, both stored
 * unchecked.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Requests
{
    public class GetIcronInfoRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;
        public GetIcronInfoRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
