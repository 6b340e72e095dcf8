/*
 * Asks for the firmware list; it carries no fields.
 */
namespace Echo.Messages.Requests
{
    public class ListFirmwareRequest
    {
        public ListFirmwareRequest() { }

    }
}
