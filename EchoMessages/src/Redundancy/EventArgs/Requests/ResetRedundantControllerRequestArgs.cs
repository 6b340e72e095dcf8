/*
 * Event arguments holding only ReplyTo and CorrelationID strings, set by the constructor, without
 * deriving from BaseLicenseRequestArgs.
 */
using System;
using Echo.Messages.Redundancy.Requests;
using Echo.Messages.Redundancy.Responses;

namespace Echo.Messages.Redundancy.EventArgs.Requests
{
    public class ResetRedundantControllerRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;
        public ResetRedundantControllerRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
