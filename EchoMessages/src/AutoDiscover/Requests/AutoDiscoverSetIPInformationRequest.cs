/*
 * Request describing a range from StartIP to EndIP plus a subnet and gateway, all plain strings.
 * Nothing checks that the range is ordered or well formed.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverSetIPInformationRequest
    {
        public string StartIP;
        public string EndIP;
        public string Subnet;
        public string Gateway;

        public AutoDiscoverSetIPInformationRequest(string startIP, string endIP, string subnet, string gateway)
        {
            this.StartIP = startIP;
            this.EndIP = endIP;
            this.Subnet = subnet;
            this.Gateway = gateway;
        }
    }
}
