/*
 * Event arguments carrying a single IP string, set through the constructor.
 */
using System;

namespace Echo.Messages.Redundancy.EventArgs.Fanout
{
    public class ControllerRestartingArgs
    {
        public string IP;
                
        public ControllerRestartingArgs(string ip)
        {
            IP = ip;
        }
    }
}
