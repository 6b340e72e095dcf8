/*
 * Empty payload, so the event occurring is the whole message.
 */
using System;

namespace Echo.Messages.IxtaRio.EventArgs.Fanout
{
    // Fanout
    public class RequestCompleteArgs
    {
        public RequestCompleteArgs()
        {
        }
    }
}
