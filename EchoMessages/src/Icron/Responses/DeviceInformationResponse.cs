/*
 * Holds one device's identity reply: the header fields plus MAC, IP, address mode, supported
 * protocol version, and vendor, product and revision text. The full constructor stores each
 * argument unchanged. The parameterless one leaves everything at default, so MACAddressBytes then
 * returns an empty array.
 */
using System;

namespace Echo.Messages.Icron.Responses
{
    public class DeviceInformationResponse : BaseHeader, IUnionable
    {
        public string MacAddress { get; set; }
        public string IP { get; set; }
        public NetworkAcquisitionMode Mode { get; set; }
        public byte SupportedProtocolVersion { get; set; }
        public string Vendor { get; set; }
        public string Product { get; set; }
        public string Revision { get; set; }

        public DeviceInformationResponse(
            int magicNumber,
            int messageID,
            byte protocolVersion,
            Commands command,
            string macAddress,
            string ip,
            NetworkAcquisitionMode mode,
            byte supportedProtocolVersion,
            string vendor,
            string product,
            string revision
            ) : base(messageID, protocolVersion, command)
        {
            this.MacAddress = macAddress;
            this.IP = ip;
            this.Mode = mode;
            this.SupportedProtocolVersion = supportedProtocolVersion;
            this.Vendor = vendor;
            this.Product = product;
            this.Revision = revision;
        }

        /// <summary>
        /// Parses MacAddress as twelve hex digits, two per byte, so 0A0B0C0D0E0F gives 0x0A through
        /// 0x0F. Null or empty gives zero bytes. Separators throw FormatException, and short
        /// strings throw ArgumentOutOfRangeException.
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

        public DeviceInformationResponse() { }

        public void Union(IUnionable u)
        {
        }
    }
}
