/*
 * Pairs an enabled flag with ReplyTo and CorrelationID; the constructor stores all three values
 * unchecked in public fields.
 */
using Newtonsoft.Json;

namespace Echo.Messages.GlobalSettings.EventArgs.Requests
{
    public class SetJsonApiTcpRequestArgs 
    {
        public bool Enabled;
        public string ReplyTo;
        public string CorrelationID;

        public SetJsonApiTcpRequestArgs(bool enabled, string replyTo, string correlationID)
        {
            Enabled = enabled;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
