/*
 * Holds a device's extended reply, an integer LexRex value and a list of paired MAC strings, on
 * top of the header fields that BaseHeader fills from the constructor arguments.
 */
using System.Collections.Generic;

namespace Echo.Messages.Icron.Responses
{
    /// <summary>
    /// The list reference is stored as given, and the merge is a no-op.
    /// </summary>
    public class DeviceExtendedInformationResponse : BaseHeader, IUnionable
    {
        public List<string> PairedMacAddress { get; set; }
        public int LexRex { get; set; }

        public DeviceExtendedInformationResponse(
            int magicNumber,
            int messageID,
            byte protocolVersion,
            Commands command,
            int lexRex,
            List<string> pairedMacs) : base(messageID, protocolVersion, command)
        {
            this.LexRex = lexRex;
            this.PairedMacAddress = pairedMacs;
        }

        /// <summary>
        /// Leaves PairedMacAddress null and LexRex at zero until something sets them.
        /// </summary>
        public DeviceExtendedInformationResponse() { }

        public void Union(IUnionable u)
        {
        }
    }
}
