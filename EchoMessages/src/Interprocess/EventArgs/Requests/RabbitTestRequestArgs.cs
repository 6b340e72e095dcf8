/*
 * Only ReplyTo and CorrelationID, matching the field-less RabbitTestRequest; both are stored as
 * passed.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class RabbitTestRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;

        public RabbitTestRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
