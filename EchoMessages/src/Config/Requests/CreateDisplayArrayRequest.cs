/*
 * Carries a DisplayArrayConfigurationObject describing the display array to create, together with
 * the encrypted auth token that BaseRequest stores.
 */
namespace Echo.Messages.Config.Requests
{
    public class CreateDisplayArrayRequest : BaseRequest
    {
        public DisplayArrayConfigurationObject DisplayArrayConfiguration { get; set; }

        public CreateDisplayArrayRequest(string encryptedAuthToken, DisplayArrayConfigurationObject displayArrayConfiguration) : base(encryptedAuthToken)
        {
            DisplayArrayConfiguration = displayArrayConfiguration;
        }
    }
}
