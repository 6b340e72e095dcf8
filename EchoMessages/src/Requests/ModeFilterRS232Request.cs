/*
 * Switches the RS-232 filter mode on or off through IsOn.
 */
namespace Echo.Messages.Requests
{
    public class ModeFilterRS232Request
    {
        public bool IsOn { get; set; }
        public ModeFilterRS232Request(bool isOn)
        {
            this.IsOn = isOn;
        }
    }
}
