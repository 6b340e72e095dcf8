/*
 * Switches the split HDMI audio mode on or off through IsOn.
 */
namespace Echo.Messages.Requests
{
    public class ModeSplitHDMIAudioRequest
    {
        public bool IsOn { get; set; }
        public ModeSplitHDMIAudioRequest(bool isOn)
        {
            this.IsOn = isOn;
        }
    }
}
