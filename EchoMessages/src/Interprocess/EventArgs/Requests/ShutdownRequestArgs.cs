/*
 * Unlike the other request args classes, this one derives from System.EventArgs. It holds only an
 * ID and a ShutdownReason, with no reply routing.
 */
using Echo.Messages.Interprocess.Enums;
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class ShutdownRequestArgs : System.EventArgs
    {
        public string ID;
        public ShutdownReason ShutdownReason;

        public ShutdownRequestArgs(string id, ShutdownReason shutdownReason)
        {
            this.ID = id;
            this.ShutdownReason = shutdownReason;
        }
    }
}
