/*
 * Builds a REQUEST_DEVICE_INFORMATION header at protocol Version0 with no payload. DestIP falls
 * back to IPAddress.Broadcast as text when destIP is null or empty.
 */
using System;
using System.Net;

namespace Echo.Messages.Icron.Requests
{
    public class DeviceInformationRequest : BaseHeader, IDestIP
    {
        public DeviceInformationRequest(int messageID, string destIP) : base(messageID, (byte)CommandVersions.Version0, Commands.REQUEST_DEVICE_INFORMATION)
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

        public string DestIP { get; set; }
    }
}
