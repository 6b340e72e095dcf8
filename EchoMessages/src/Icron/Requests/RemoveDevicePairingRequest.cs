/*
 * Builds a Version3 REMOVE_DEVICE_PAIRING header with a MAC payload. DestIP defaults to the
 * broadcast address when destIP is null or empty.
 */
using System;
using System.Net;

namespace Echo.Messages.Icron.Requests
{
    // For RX
    public class RemoveDevicePairingRequest: BaseHeader, IDestIP
    {
        public string DestIP { get; set; }
        public string MacAddress { get; set; }

        public RemoveDevicePairingRequest(int messageID, string macAddress, string destIP) : base(messageID, (byte)CommandVersions.Version3, Commands.REMOVE_DEVICE_PAIRING)
        {
            if (String.IsNullOrEmpty(destIP))
            {
                DestIP = IPAddress.Broadcast.ToString();
            }
            else
            {
                DestIP = destIP;
            }
            this.MacAddress = macAddress;
        }

        /// <summary>
        /// Turns the twelve-hex-digit MacAddress into six bytes, two digits per byte (0A0B0C0D0E0F
        /// gives 0x0A through 0x0F). A null or empty string gives zero bytes. Colon or dash
        /// separators throw FormatException, short strings throw ArgumentOutOfRangeException, and a
        /// fresh array is returned on every read.
        /// </summary>
        public byte[] MACAddressBytes
        {
            get
            {
                if (String.IsNullOrEmpty(this.MacAddress))
                {
                    return new byte[0];
                }
                byte[] convertedMac = new byte[6];
                for (int i = 0; i < 6; i++)
                {
                    convertedMac[i] = Convert.ToByte(this.MacAddress.Substring(i * 2, 2), 16);
                }
                return convertedMac;
            }
        }
    }
}
