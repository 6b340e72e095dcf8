/*
 * Asks to turn RS232 on or off through a single Enable flag.
 */
namespace Echo.Messages.XYSwitch.Requests
{
    public class EnableRS232Request
    {
        public bool Enable;

        public EnableRS232Request(bool enable)
        {
            Enable = enable;
        }
    }
}
