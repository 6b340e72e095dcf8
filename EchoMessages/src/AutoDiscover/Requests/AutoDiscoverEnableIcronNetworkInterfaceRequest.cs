/*
 * Request whose only content is the Enable flag. There is no parameterless constructor, so callers
 * must supply the flag.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverEnableIcronNetworkInterfaceRequest
    {
        public bool Enable;

        public AutoDiscoverEnableIcronNetworkInterfaceRequest(bool enable)
        {
            Enable = enable;
        }
    }
}
