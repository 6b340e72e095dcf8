/*
 * Asks for the list of layouts and carries no data.
 */
namespace Echo.Messages.Requests
{
    public class ListLayoutRequest
    {
        public ListLayoutRequest()
        {
            //no fields
        }
    }
}
