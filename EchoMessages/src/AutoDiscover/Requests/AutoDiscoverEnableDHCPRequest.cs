/*
 * Request carrying a single MAC address string, stored as given without format checks.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverEnableDHCPRequest
    {
        public string MACAddress;

        public AutoDiscoverEnableDHCPRequest(string macAddress)
        {
            MACAddress = macAddress;
        }
    }
}
