/*
 * Fanout message holding one settable IP string.
 */
namespace Echo.Messages.Redundancy.Fanout
{
    public class ControllerRestarting
    {
        public string IP { get; set; }

        public ControllerRestarting(string ip)
        {
            IP = ip;
        }

    }
}
