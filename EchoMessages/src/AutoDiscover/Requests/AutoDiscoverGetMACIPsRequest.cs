/*
 * Request with no fields, so its type alone identifies what is asked.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverGetMACIPsRequest
    {
        public AutoDiscoverGetMACIPsRequest()
        {

        }
    }
}
