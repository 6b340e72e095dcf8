/*
 * Request carrying a single on/off flag in a public field.
 */
namespace Echo.Messages.GlobalSettings.Requests
{
    public class SetJsonApiTcpRequest
    {
        public bool Enabled;

        public SetJsonApiTcpRequest(bool enabled)
        {
            this.Enabled = enabled;
        }
    }
}
