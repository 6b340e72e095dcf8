/*
 * Carries only an ID, like HeartbeatRequest, and has no reply fields.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class HeartbeatRequestArgs
    {

        public string ID;

        public HeartbeatRequestArgs(string id)
        {
            ID = id;
        }

    }
}
