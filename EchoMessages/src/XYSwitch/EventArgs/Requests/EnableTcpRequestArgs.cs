/*
 * Carries a TCP enable flag together with ReplyTo and CorrelationID strings, all set by the
 * constructor; EnableTcpRequest carries the flag alone.
 */
using System;

namespace Echo.Messages.XYSwitch.EventArgs.Requests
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
