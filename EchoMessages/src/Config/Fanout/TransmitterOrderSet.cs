/*
 * Maps transmitter ID strings to unsigned integers in a Dictionary, so each ID appears at most
 * once.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Fanout
{
    public class TransmitterOrderSet
    {
        public Dictionary<string, uint> Transmitters;

        public TransmitterOrderSet(Dictionary<string, uint> transmitters)
        {
            this.Transmitters = transmitters;
        }
    }
}
