/*
 * Request payload with an ID, a ShutdownReason and reply routing. Unlike ShutdownRequestArgs, it
 * does not derive from System.EventArgs, and it adds ReplyTo and CorrelationID.
 */
using Echo.Messages.Interprocess.Enums;
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{

    public class ShutdownEnvironmentRequestArgs
    {
        public string ID;
        public ShutdownReason ShutdownReason;
        public string ReplyTo;
        public string CorrelationID;

        public ShutdownEnvironmentRequestArgs(string id, ShutdownReason shutdownReason, string replyTo, string correlationID)
        {
            this.ID = id;
            this.ShutdownReason = shutdownReason;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
