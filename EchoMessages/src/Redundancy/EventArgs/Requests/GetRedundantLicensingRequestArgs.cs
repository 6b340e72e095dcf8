/*
 * Event arguments holding only ReplyTo and CorrelationID strings, set by the constructor, without
 * deriving from BaseLicenseRequestArgs.
 */
using System;
using Echo.Messages.Licensing.Requests;
using Echo.Messages.Licensing.Responses;

namespace Echo.Messages.Redundancy.EventArgs.Requests
{
    public class GetRedundantLicensingRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;
        public GetRedundantLicensingRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }

}
