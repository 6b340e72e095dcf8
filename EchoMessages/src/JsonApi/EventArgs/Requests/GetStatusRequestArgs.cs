/*
 * Only ReplyTo and CorrelationID; GetStatusRequest itself has no fields, so there is no payload to
 * mirror.
 */
using System;

namespace Echo.Messages.JsonApi.EventArgs.Requests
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
