/*
 * Carries an RS232 enable flag together with ReplyTo and CorrelationID strings, all public fields
 * set by the constructor; EnableRS232Request carries the flag alone.
 */
using System;

namespace Echo.Messages.XYSwitch.EventArgs.Requests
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
