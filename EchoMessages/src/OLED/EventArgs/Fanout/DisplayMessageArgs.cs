/*
 * Event arguments extending RequestArgs with a settable OLEDMessage that is null until assigned.
 */
using Echo.Messages.Config.EventArgs;
using System;

namespace Echo.Messages.OLED.EventArgs.Fanout
{
    public class DisplayMessageArgs : RequestArgs
    {
        public OLEDMessage Message { get; set; }
    }
}
