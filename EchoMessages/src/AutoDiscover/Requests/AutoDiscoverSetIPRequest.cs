/*
 * Request listing MAC addresses. The list is stored by reference without copying or validation, so
 * an empty or null list is accepted.
 */
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverSetIPRequest
    {
        public List<string> MACAddressList;

        public AutoDiscoverSetIPRequest(List<string> macAddressList)
        {
            this.MACAddressList = macAddressList;
        }
    }
}
