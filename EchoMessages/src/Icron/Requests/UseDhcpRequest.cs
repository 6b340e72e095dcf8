/*
 * Builds a Version3 USE_DHCP header carrying the target MAC as text.
 */
using System.Net;

namespace Echo.Messages.Icron.Requests
{
    public class UseDhcpRequest: BaseHeader, IDestIP
    {
        public string DestIP { get; set; }
        public string MacAddress { get; set; }

        public UseDhcpRequest(int messageID, string macAddress, string destIP) : base(messageID, (byte)CommandVersions.Version3, Commands.USE_DHCP)
        {
            this.MacAddress = macAddress;
            // As with the other requests, a null or empty DestIP falls back to broadcast.
            this.DestIP = string.IsNullOrEmpty(destIP) ? IPAddress.Broadcast.ToString() : destIP;
        }

        /// <summary>
        /// Parses MacAddress two hex digits at a time into six bytes; for example, 0A0B0C0D0E0F
        /// gives 0x0A to 0x0F. Null or empty yields zero bytes. A separated form such as 0A:0B:...
        /// throws FormatException, and fewer than twelve characters throw
        /// ArgumentOutOfRangeException. Each read allocates a new array.
        /// </summary>
        public byte[] MACAddressBytes
        {
            get
            {
                if (string.IsNullOrEmpty(this.MacAddress))
                {
                    return new byte[0];
                }
                byte[] convertedMac = new byte[6];
                for (int i = 0; i < 6; i++)
                {
                    convertedMac[i] = System.Convert.ToByte(this.MacAddress.Substring(i * 2, 2), 16);
                }
                return convertedMac;
            }
        }
    }
}
