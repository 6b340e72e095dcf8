/*
 * Fanout message with no fields, so its type is its only content.
 */
namespace Echo.Messages.IxtaRio.Fanout
{
    // Fanout
    public class RequestComplete
    {
        public RequestComplete()
        {
        }
    }
}
