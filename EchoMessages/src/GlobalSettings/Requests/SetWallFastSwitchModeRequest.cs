/*
 * Carries a single enabled flag, set by the constructor, with no reply fields.
 */
using Newtonsoft.Json;

namespace Echo.Messages.GlobalSettings.Requests
{
    public class SetWallFastSwitchModeRequest
    {
        public bool Enabled;

        public SetWallFastSwitchModeRequest(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
