/*
 * Request type with no fields; an instance carries nothing beyond its type.
 */
namespace Echo.Messages.OLED.Requests
{
    public class GetAllMessagesRequest
    {
        public GetAllMessagesRequest()
        {
        }
    }
}
