/*
 * Request pairing a target string with a Blink flag. Both are stored unchecked.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverBlinkDeviceRequest
    {
        public string Target;
        public bool Blink;

        public AutoDiscoverBlinkDeviceRequest(string target, bool blink)
        {
            Target = target;
            Blink = blink;
        }
    }
}
