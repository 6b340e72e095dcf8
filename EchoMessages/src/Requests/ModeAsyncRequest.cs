/*
 * Switches the async mode on or off through IsOn.
 */
namespace Echo.Messages.Requests
{
    public class ModeAsyncRequest
    {
        public bool IsOn { get; set; }
        public ModeAsyncRequest(bool isOn)
        {
            this.IsOn = isOn;
        }
    }
}
