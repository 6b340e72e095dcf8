/*
 * Holds ReplyTo and CorrelationID alone; GetTransmissionCapRequest has no fields, so no other
 * payload exists.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetTransmissionCapRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public GetTransmissionCapRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
