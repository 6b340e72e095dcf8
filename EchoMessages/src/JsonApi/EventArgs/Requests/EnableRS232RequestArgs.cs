/*
 * Mirrors EnableRS232Request's single Enable flag and adds ReplyTo and CorrelationID, all stored
 * exactly as passed.
 */
using System;

namespace Echo.Messages.JsonApi.EventArgs.Requests
{
    public class EnableRS232RequestArgs
    {

        public bool Enable;

        public string ReplyTo;
        public string CorrelationID;

        public EnableRS232RequestArgs(bool enable, string replyTo, string correlationID)
        {
            Enable = enable;

            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
