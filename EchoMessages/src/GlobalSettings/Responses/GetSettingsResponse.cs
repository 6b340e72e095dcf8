/*
 * Both constructors put a default Settings instance in place, so Settings is never null right
 * after construction, whatever status or error is passed.
 */
namespace Echo.Messages.GlobalSettings.Responses
{
    using Echo.Messages.Responses;

    public class GetSettingsResponse : Response
    {
        public Settings Settings;

        public GetSettingsResponse() : base() 
        {
            this.Settings = new Settings();
        }

        public GetSettingsResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            this.Settings = new Settings();
        }
    }
}
