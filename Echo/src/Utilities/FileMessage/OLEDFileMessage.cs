/*
 * Holds a message type, text and a status-display flag; ToString returns the whole object as JSON
 * through Newtonsoft, where Type appears as its enum number by default.
 */
using Newtonsoft.Json;
using System;

namespace Echo.Utilities.FileMessage
{
    public class OLEDFileMessage
    {
        public enum MessageType
        {
            None,
            Message,
            Error,
            StartRabbit
        }

        public MessageType Type;
        public string Message;
        public bool ShowStatus;

        public OLEDFileMessage(MessageType type, string message, bool showStatus)
        {
            Type = type;
            Message = message;
            ShowStatus = showStatus;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
