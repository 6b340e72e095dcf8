/*
 * Asks to turn TCP on or off through a single Enable flag.
 */
namespace Echo.Messages.XYSwitch.Requests
{
    public class EnableTcpRequest
    {
        public bool Enable;

        public EnableTcpRequest(bool enable)
        {
            Enable = enable;
        }
    }
}
