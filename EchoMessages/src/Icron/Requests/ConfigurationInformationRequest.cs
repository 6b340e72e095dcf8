/*
 * Builds a REQUEST_CONFIGURATION_INFORMATION header at protocol Version3 with a destination
 * address. A null or empty destIP becomes IPAddress.Broadcast as text; a whitespace string or any
 * other value is kept unchanged.
 */
using System;
using System.Net;

namespace Echo.Messages.Icron.Requests
{
    public class ConfigurationInformationRequest : BaseHeader, IDestIP
    {
        public string DestIP { get; set; }

        public ConfigurationInformationRequest(int messageID, string destIP) : base(messageID, (byte)CommandVersions.Version3, Commands.REQUEST_CONFIGURATION_INFORMATION)
        {
            if (String.IsNullOrEmpty(destIP))
            {
                DestIP = IPAddress.Broadcast.ToString();
            }
            else
            {
                DestIP = destIP;
            }
        }
    }
}
