/*
 * Empty request carrying no data. Only its type conveys the request.
 */
namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverGetStatusRequest
    {
        public AutoDiscoverGetStatusRequest()
        {

        }
    }
}
