/*
 * Carries a DisplayArrayConfigurationObject for the display array to update, plus BaseRequest's
 * encrypted auth token.
 */
namespace Echo.Messages.Config.Requests
{
    public class UpdateDisplayArrayRequest : BaseRequest
    {
        public DisplayArrayConfigurationObject DisplayArray { get; set; }


        public UpdateDisplayArrayRequest(string encryptedAuthToken, DisplayArrayConfigurationObject displayArray) : base(encryptedAuthToken)
        {
            DisplayArray = displayArray;
        }
    }
}
