/*
 * SetIcronIPRequest pairs a SetIPRequest with a MAC address string and the IP address held before
 * the change. SetIPsRequest batches several SetIPRequest objects in one list.
 */
using System.Collections.Generic;
using Echo.Messages.Requests;

namespace Echo.Messages.Aggregate.Requests
{
    public class SetIcronIPRequest
    {
        public SetIPRequest IPRequest { get; set; }
        public string IcronMACAddress { get; set; }
        public string PreviousIP { get; set; }

        public SetIcronIPRequest(SetIPRequest ipRequest, string icronMACAddress, string previousIP)
        {
            IPRequest = ipRequest;
            IcronMACAddress = icronMACAddress;
            PreviousIP = previousIP;
        }
    }

    public class SetIPsRequest
    {
        public List<SetIPRequest> IPRequests { get; set; }

        /// <summary>
        /// Keeps the caller's list by reference; a null or empty list is stored unchanged.
        /// </summary>
        public SetIPsRequest(List<SetIPRequest> ipRequests)
        {
            IPRequests = ipRequests;
        }
    }
}
