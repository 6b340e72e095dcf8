/*
 * Fanout message holding an IP string and a boolean named Environment, matching
 * ControllerShuttingDownArgs.
 */
using System;

namespace Echo.Messages.Redundancy.Fanout
{
    public class ControllerShuttingDown
    {
        public string IP { get; set; }
        public bool Environment { get; set; }

        public ControllerShuttingDown(string ip, bool environment)
        {
            IP = ip;
            Environment = environment;
        }
        
    }
}
