/*
 * Request carrying one ActiveRS232Server value, stored unchanged in a public field.
 */
namespace Echo.Messages.GlobalSettings.Requests
{
    using Echo.Messages.Enums;

    public class SetActiveRS232ServerRequest
    {
        public ActiveRS232Server ActiveServer;

        public SetActiveRS232ServerRequest(ActiveRS232Server activeServer)
        {
            this.ActiveServer = activeServer;
        }
    }
}
