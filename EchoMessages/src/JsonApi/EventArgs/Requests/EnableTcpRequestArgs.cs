/*
 * Mirrors EnableTcpRequest's single Enable flag and adds ReplyTo and CorrelationID, all stored as
 * passed.
 */
using System;

namespace Echo.Messages.JsonApi.EventArgs.Requests
{
    public class EnableTcpRequestArgs
    {

        public bool Enable;

        public string ReplyTo;
        public string CorrelationID;

        public EnableTcpRequestArgs(bool enable, string replyTo, string correlationID)
        {
            Enable = enable;

            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
