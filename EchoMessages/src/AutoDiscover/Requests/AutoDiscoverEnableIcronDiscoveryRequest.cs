/*
 * Request whose only content is the Enable flag passed to its constructor.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverEnableIcronDiscoveryRequest
    {
        public bool Enable;

        public AutoDiscoverEnableIcronDiscoveryRequest(bool enable)
        {
            Enable = enable;
        }
    }
}
