/*
 * Request naming one device as a single string, in contrast to the list held by
 * AutoDiscoverUseDHCPRequest.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverSingleUseDHCPRequest
    {
        public string Device;

        public AutoDiscoverSingleUseDHCPRequest(string device)
        {
            Device = device;
        }
    }
}
