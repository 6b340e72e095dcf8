/*
 * Mirrors RebootEnvironmentRequest, an ID and a ShutdownReason, and adds ReplyTo and
 * CorrelationID. The constructor copies all four as given.
 */
using System;

using Echo.Messages.Interprocess.Enums;
using Echo.Messages.Interprocess.Fanout;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class RebootEnvironmentRequestArgs
    {

        public string ID;

        /// <summary>
        /// A reason enum, separate from the ShutdownType enum carried by the EnvironmentReboot
        /// message.
        /// </summary>
        public ShutdownReason ShutdownReason;

        public string ReplyTo;
        public string CorrelationID;


        public RebootEnvironmentRequestArgs(string id, ShutdownReason shutdownReason, string replyTo, string correlationID)
        {
            ID = id;
            ShutdownReason = shutdownReason;

            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
