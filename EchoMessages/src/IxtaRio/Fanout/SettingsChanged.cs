/*
 * Fanout message holding the ID of the device whose settings changed.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    public class SettingsChanged
    {
        public string DeviceID;

        public SettingsChanged(string deviceID)
        {
            this.DeviceID = deviceID;
        }
    }
}
