/*
 * Defines two plain data holders: FileMessageBase carries a source id, an integer message type and
 * a message string, and FileMessageBaseArgs wraps one with a name and a UTC creation time. Both
 * constructors only copy their arguments.
 */
using System;

namespace Echo.Utilities.FileMessage
{
    public class FileMessageBase
    {
        public string SourceID;
        public int MessageType;
        public string Message;

        public FileMessageBase(string sourceID, int messageType, string message)
        {
            SourceID = sourceID;
            MessageType = messageType;
            Message = message;
        }
    }

    public class FileMessageBaseArgs
    {
        public string MessageName;
        public DateTime CreatedTimeUtc;
        public FileMessageBase Message;

        public FileMessageBaseArgs(string messageName, DateTime createdTimeUtc, FileMessageBase message)
        {
            MessageName = messageName;
            CreatedTimeUtc = createdTimeUtc;
            Message = message;
        }
    }
}
