/*
 * Request listing MAC addresses. The list reference is stored as given, so an empty or null list
 * passes through.
 */
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverUseDHCPRequest
    {
        public List<string> MACAddressList;

        public AutoDiscoverUseDHCPRequest(List<string> macAddressList)
        {
            this.MACAddressList = macAddressList;
        }
    }
}
