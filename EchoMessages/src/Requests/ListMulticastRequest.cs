/*
 * Asks for the multicast list and carries no data.
 */
namespace Echo.Messages.Requests
{
    public class ListMulticastRequest
    {
        public ListMulticastRequest()
        {

        }
    }
}
