/*
 * Carries one USBFiltering value in a Version3 FILTER_STRATEGY header. The value is stored as
 * passed. DestIP becomes the broadcast address when destIP is null or empty, and is otherwise kept
 * exactly as given.
 */
using Echo.Messages.Enums;
using System;
using System.Net;

namespace Echo.Messages.Icron.Requests
{
    public class FilterStrategyRequest : BaseHeader, IDestIP
    {
        public string DestIP { get; set; }
        public USBFiltering FilterStrategy { get; set; }

        public FilterStrategyRequest(int messageID, USBFiltering filterStrategy, string destIP) : base(messageID, (byte)CommandVersions.Version3, Commands.FILTER_STRATEGY)
        {
            this.FilterStrategy = filterStrategy;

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
