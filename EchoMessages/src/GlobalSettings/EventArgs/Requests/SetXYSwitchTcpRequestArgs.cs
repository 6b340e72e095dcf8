/*
 * Holds an enabled flag plus ReplyTo and CorrelationID; the constructor assigns each argument
 * unchanged to a public, writable field.
 */
using Newtonsoft.Json;
using System;

namespace Echo.Messages.GlobalSettings.EventArgs.Requests
{
    public class SetXYSwitchTcpRequestArgs 
        
    {
        public bool Enabled;
        public string ReplyTo;
        public string CorrelationID;

        public SetXYSwitchTcpRequestArgs(bool enabled, string replyTo, string correlationID)
        {
            Enabled = enabled;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
