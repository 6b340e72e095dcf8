/*
 * Carries a DisplayArrayLayoutObject to update, plus the encrypted auth token that BaseRequest
 * stores.
 */
namespace Echo.Messages.Config.Requests
{
    public class UpdateLayoutRequest : BaseRequest
    {

        public DisplayArrayLayoutObject Layout { get; set; }


        public UpdateLayoutRequest(string encryptedAuthToken, DisplayArrayLayoutObject layout) : base(encryptedAuthToken)
        {
            Layout = layout;
        }
    }
}
