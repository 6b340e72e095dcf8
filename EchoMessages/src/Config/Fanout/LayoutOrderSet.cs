/*
 * Maps layout ID strings to unsigned integers in a Dictionary, so each layout ID appears at most
 * once.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Fanout
{
    public class LayoutOrderSet
    {
        public Dictionary <string, uint> Layouts;

        public LayoutOrderSet(Dictionary<string, uint> layouts)
        {
            this.Layouts = layouts;
        }
    }
}
