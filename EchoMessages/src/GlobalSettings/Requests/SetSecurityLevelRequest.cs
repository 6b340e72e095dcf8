/*
 * Request carrying one SecurityLevel value, stored unchanged in a public writable field.
 */
namespace Echo.Messages.GlobalSettings.Requests
{
    using Echo.Messages.GlobalSettings.Enums;

    public class SetSecurityLevelRequest
    {
        public SecurityLevel SecurityLevel;

        public SetSecurityLevelRequest(SecurityLevel securityLevel)
        {
            this.SecurityLevel = securityLevel;
        }
    }
}
