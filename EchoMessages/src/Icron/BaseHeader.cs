/*
 * Common header inherited by the device request and response messages: a magic number, a message
 * ID, a protocol version byte and a command.
 */
namespace Echo.Messages.Icron
{
    // Essential messages
    public class BaseHeader
    {
        public int MagicNumber;
        public int MessageID;
        public byte ProtocolVersion;
        public Commands Command;

        public BaseHeader(int messageID, byte protocolVersion, Commands command)
        {
            // The magic number is a fixed constant set by this constructor; the parameterless
            // constructor leaves it at 0.
            this.MagicNumber = -1561066705;
            this.MessageID = messageID;
            this.ProtocolVersion = protocolVersion;
            this.Command = command;
        }

        public BaseHeader() { }

        public static readonly byte[] Timeout = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
    }
}
