/*
 * Holds a device's configuration reply: the BaseHeader fields plus network addressing, USB hub,
 * filtering, pairing and identity values. The full constructor hands the header values to
 * BaseHeader and copies every other argument into its property without checks. MACAddressBytes
 * turns the text MacAddress into raw bytes on demand, so the text form is the one stored.
 */
using Echo.Messages.Enums;
using System;
using System.Collections.Generic;

namespace Echo.Messages.Icron.Responses
{

    public class ConfigurationInformationResponse : BaseHeader, IUnionable
    {
        public HIGHSPEED HighSpeed { get; set; }
        public MSA Msa { get; set; }
        public VHUB VHub { get; set; }
        public USBFiltering FilterStrategy { get; set; }
        public List<string> PairedMacAddress { get; set; }
        public string PortNumber { get; set; }
        public string MacAddress { get; set; }
        public string IP { get; set; }
        public string Subnet { get; set; }
        public string Gateway { get; set; }
        public string DHCPServer { get; set; }
        public byte NumberOfVHubPorts { get; set; }
        public string VendorID { get; set; }
        public string ProductID { get; set; }
        public string BrandID { get; set; }
        public NetworkAcquisitionMode Mode { get; set; }
        public string Vendor { get; set; }
        public string Product { get; set; }
        public string Revision { get; set; }

        /// <summary>
        /// PairedMacAddress keeps the caller's list instance rather than a copy, so later changes
        /// to that list show through this property. All string arguments are stored exactly as
        /// given.
        /// </summary>
        public ConfigurationInformationResponse(
            int magicNumber,
            int messageID,
            byte protocolVersion,
            Commands command,
            MSA msa,
            VHUB vhub,
            USBFiltering filteringStrategy,
            List<string> pairedMacAddress,
            string portNumber,
            string macAddress,
            string ip,
            string subnet,
            string gateway,
            string dhcpserver,
            byte numberofVhubports,
            string vendorid,
            string productid,
            string brandid,
            NetworkAcquisitionMode mode,
            string vendor,
            string product,
            string revision
            ) : base(messageID, protocolVersion, command)
        {

            this.Msa = msa;
            this.VHub = vhub;
            this.FilterStrategy = filteringStrategy;
            this.PairedMacAddress = pairedMacAddress;
            this.PortNumber = portNumber;
            this.MacAddress = macAddress;
            this.IP = ip;
            this.Subnet = subnet;
            this.Gateway = gateway;
            this.DHCPServer = dhcpserver;
            this.NumberOfVHubPorts = numberofVhubports;
            this.VendorID = vendorid;
            this.ProductID = productid;
            this.BrandID = brandid;
            this.Mode = mode;
            this.Vendor = vendor;
            this.Product = product;
            this.Revision = revision;
        }

        /// <summary>
        /// Parses MacAddress as twelve hex digits, two per byte, so 0A0B0C0D0E0F gives 0x0A through
        /// 0x0F. Null or empty returns an empty array. Separators throw FormatException, fewer than
        /// twelve characters throw ArgumentOutOfRangeException, and extra characters are ignored.
        /// Each read builds a new array.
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

        public void Union(IUnionable u)
        {            
        }

        /// <summary>
        /// Leaves every property at its default, so MacAddress is null and MACAddressBytes returns
        /// an empty array until it is set.
        /// </summary>
        public ConfigurationInformationResponse() { }
    }
}
