/*
 * Holds just one enabled flag, assigned by the constructor, with no reply fields.
 */
using Newtonsoft.Json;

namespace Echo.Messages.GlobalSettings.Requests
{
    public class SetXYSwitchTcpRequest
    {
        public bool Enabled;

        public SetXYSwitchTcpRequest(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
