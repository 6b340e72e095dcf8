/*
 * Request carrying one MAC address with an IP, subnet and gateway. All four are plain strings
 * stored without parsing or validation, so malformed addresses pass through unchanged.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverSetControllerIPRequest
    {
        public string MACAddress;
        public string IPAddress;
        public string Subnet;
        public string Gateway;

        public AutoDiscoverSetControllerIPRequest(string macAddress, string ipAddress, string subnet, string gateway)
        {
            this.MACAddress = macAddress;
            this.IPAddress = ipAddress;
            this.Subnet = subnet;
            this.Gateway = gateway;
        }
    }
}
