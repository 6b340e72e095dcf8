/*
 * Event payload holding the ID of the device whose settings changed.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    public class SettingsChangedArgs
    {
        public string DeviceID;
        public SettingsChangedArgs(string deviceID)
        {
            this.DeviceID = deviceID;
        }
    }
}
