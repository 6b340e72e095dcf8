/*
 * Carries a DisplayArrayLayoutObject as the layout to create, with the encrypted auth token that
 * BaseRequest stores.
 */
namespace Echo.Messages.Config.Requests
{
    public class CreateLayoutRequest : BaseRequest
    {
        public DisplayArrayLayoutObject LayoutConfiguration { get; set; }

        public CreateLayoutRequest(string encryptedAuthToken, DisplayArrayLayoutObject layoutConfiguration) : base(encryptedAuthToken)
        {
            LayoutConfiguration = layoutConfiguration;
        }
    }
}
