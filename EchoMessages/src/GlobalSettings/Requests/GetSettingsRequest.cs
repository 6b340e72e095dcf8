/*
 * Carries no data, so the message type alone tells the receiver what is being asked.
 */
namespace Echo.Messages.GlobalSettings.Requests
{
    public class GetSettingsRequest
    {
        public GetSettingsRequest() { }
    }
}
