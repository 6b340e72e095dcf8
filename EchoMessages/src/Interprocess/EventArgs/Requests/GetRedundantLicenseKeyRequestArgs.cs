/*
 * Holds ReplyTo and CorrelationID alone; GetRedundantLicenseKeyRequest has no fields, so there is
 * no other payload.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetRedundantLicenseKeyRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public GetRedundantLicenseKeyRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
