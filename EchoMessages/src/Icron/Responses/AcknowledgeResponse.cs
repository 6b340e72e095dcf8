
/*
 * Device reply header with two tests and a merge that lets one NACK mark a combined result
 * negative.
 */
namespace Echo.Messages.Icron.Responses
{
    public class AcknowledgeResponse : BaseHeader, IUnionable
    {
        public AcknowledgeResponse(int magicNumber, int messageID, byte protocolVersion, Commands command) : base(messageID, protocolVersion, command) { }
        public AcknowledgeResponse() { }

        /// <summary>
        /// True only for a Version0 header whose command is REMOVE_DEVICE_PAIRING. MockResponse
        /// returns exactly that shape.
        /// </summary>
        public static bool IsAcknowledged(AcknowledgeResponse response)
        {
            return response.ProtocolVersion == (byte)CommandVersions.Version0 && response.Command == Commands.REMOVE_DEVICE_PAIRING;
        }

        public static bool IsNack(AcknowledgeResponse response)
        {
            return response.Command == Commands.NEGATIVE_ACKNOWLEDGE;
        }

        /// <summary>
        /// Downgrade only: a NACK in u turns this reply into a NACK, and nothing turns it back. u
        /// must be an AcknowledgeResponse, or the cast throws InvalidCastException.
        /// </summary>
        public void Union(IUnionable u)
        {
            if (IsNack((AcknowledgeResponse)u))
            {
                Command = Commands.NEGATIVE_ACKNOWLEDGE;
            }
        }

        public static AcknowledgeResponse MockResponse()
        {
            return new AcknowledgeResponse(0, 1, (byte)CommandVersions.Version0, Commands.REMOVE_DEVICE_PAIRING);
        }
    }
}
