/*
 * Switches human mode on or off through the IsOn flag.
 */
namespace Echo.Messages.Requests
{
    public class ModeHumanRequest
    {
        public bool IsOn { get; set; }

        public ModeHumanRequest(bool isOn)
        {
            this.IsOn = isOn;
        }
    }
}
