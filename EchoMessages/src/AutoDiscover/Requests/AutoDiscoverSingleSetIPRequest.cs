/*
 * Request carrying a single MAC address string, stored without validation.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverSingleSetIPRequest
    {
        public string MACAddress;

        public AutoDiscoverSingleSetIPRequest(string macAddress)
        {
            MACAddress = macAddress;
        }
    }
}
