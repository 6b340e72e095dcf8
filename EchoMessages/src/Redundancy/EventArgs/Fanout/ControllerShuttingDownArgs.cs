/*
 * Event arguments holding an IP string and a boolean named Environment, both set once by the
 * constructor.
 */
using System;

namespace Echo.Messages.Redundancy.EventArgs.Fanout
{
    public class ControllerShuttingDownArgs
    {
        public string IP;
        public bool Environment;

        public ControllerShuttingDownArgs(string ip, bool environment)
        {
            IP = ip;
            Environment = environment;
        }
    }
}
