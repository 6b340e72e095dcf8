/*
 * Sends REQUEST_DEVICE_INFORMATION at Version3, the same command that DeviceInformationRequest
 * sends at Version0, so only the version byte tells the two apart. A null or empty destIP becomes
 * the broadcast address.
 */
using System;
using System.Net;

namespace Echo.Messages.Icron.Requests
{
    public class DeviceExtendedInformationRequest : BaseHeader, IDestIP
    {

        public DeviceExtendedInformationRequest(int messageID, string destIP) : base(messageID, (byte)CommandVersions.Version3, Commands.REQUEST_DEVICE_INFORMATION)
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
