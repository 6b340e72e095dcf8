/*
 * Request holding one multicast IP address string, stored as passed without parsing.
 */
namespace Echo.Messages.Requests
{
    public class StopMulticastIfNoReceiversRequest
    {
        public string MulticastIPAddress { get; set; }
        
        public StopMulticastIfNoReceiversRequest(string multicastIPAddress)
        {
            MulticastIPAddress = multicastIPAddress;
        }
    }
}
