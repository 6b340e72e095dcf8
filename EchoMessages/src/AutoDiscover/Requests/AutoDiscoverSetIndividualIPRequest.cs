/*
 * Request for one device identified by MAC address, carrying separate IP and IcronIP values plus a
 * subnet and gateway. All five are strings kept as given, with no parsing.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverSetIndividualIPRequest
    {
        public string MACAddress;
        public string IP;
        public string IcronIP;
        public string Subnet;
        public string Gateway;

        public AutoDiscoverSetIndividualIPRequest(string macAddress, string ip, string icronIP, string subnet, string gateway)
        {
            this.MACAddress = macAddress;
            this.IP = ip;
            this.IcronIP = icronIP;
            this.Subnet = subnet;
            this.Gateway = gateway;
        }
    }
}
