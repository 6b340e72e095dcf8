/*
 * Event arguments holding one message string, set once through the constructor.
 */
using System;

namespace Echo.Messages.OLED.EventArgs.Fanout
{
    public class RemoveMessageArgs
    {
        public string Message;

        public RemoveMessageArgs(string message)
        {
            Message = message;
        }
    }
}
