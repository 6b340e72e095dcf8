/*
 * Base for licensing request event arguments, holding the ReplyTo and CorrelationID strings that
 * derived argument classes pass up through their constructors.
 */
using System;

namespace Echo.Messages.Licensing.EventArgs.Requests
{
    public class BaseLicenseRequestArgs
    {
        public string ReplyTo;
        public string CorrelationID;

        public BaseLicenseRequestArgs(string replyTo, string correlationID)
        {
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
