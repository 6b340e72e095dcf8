/*
 * Carries a SecurityLevel value together with ReplyTo and CorrelationID; the constructor assigns
 * all three to public fields and validates none of them.
 */
using Echo.Messages.GlobalSettings.Enums;
using Newtonsoft.Json;

namespace Echo.Messages.GlobalSettings.EventArgs.Requests
{
    public class SetSecurityLevelRequestArgs 
    {
        public SecurityLevel SecurityLevel;
        public string ReplyTo;
        public string CorrelationID;

        public SetSecurityLevelRequestArgs(SecurityLevel securityLevel, string replyTo, string correlationID)
        {
            SecurityLevel = securityLevel;
            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }
    }
}
