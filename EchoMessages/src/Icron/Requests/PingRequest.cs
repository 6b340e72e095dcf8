/*
 * Builds a Version3 header carrying the PAIR_TO_DEVICE command and no payload. DestIP is the given
 * address, or IPAddress.Broadcast as text when destIP is null or empty.
 */
using System;
using System.Net;

namespace Echo.Messages.Icron.Requests
{

    public class PingRequest : BaseHeader, IDestIP
    {
        public PingRequest(int messageID, string destIP) : base(messageID, (byte)CommandVersions.Version3, Commands.PAIR_TO_DEVICE)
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
