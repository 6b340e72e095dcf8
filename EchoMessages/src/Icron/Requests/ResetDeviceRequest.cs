/*
 * Builds a Version3 RESET_DEVICE header carrying the target MAC string, with DestIP falling back
 * to broadcast for null or empty input.
 */
using System;
using System.Net;

namespace Echo.Messages.Icron.Requests
{
    public class ResetDeviceRequest : BaseHeader, IDestIP
    {
        public string MacAddress { get; set; }
        public string DestIP { get; set; }

        public ResetDeviceRequest(int messageID, string macAddress, string destIP) : base(messageID, (byte)CommandVersions.Version3, Commands.RESET_DEVICE)
        {
            this.MacAddress = macAddress;

            if (String.IsNullOrEmpty(destIP))
            {
                DestIP = IPAddress.Broadcast.ToString();
            }
            else
            {
                DestIP = destIP;
            }
        }

        /// <summary>
        /// Splits MacAddress into six two-character hex pairs, so 0A0B0C0D0E0F gives 0x0A through
        /// 0x0F. Null or empty returns an empty array. Separators throw FormatException, fewer than
        /// twelve characters throw ArgumentOutOfRangeException, and anything after the twelfth
        /// character is ignored.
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
