/*
 * Carries just ReplyTo and CorrelationID; the matching GetControllerStatusRequest has no fields at
 * all.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetControllerStatusRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public GetControllerStatusRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
