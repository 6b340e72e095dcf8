/*
 * Carries just ReplyTo and CorrelationID; the matching GetDebugLicenseRequest has no fields at
 * all.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class GetDebugLicenseRequestArgs
    {

        public string ReplyTo;
        public string CorrelationID;

        public GetDebugLicenseRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
