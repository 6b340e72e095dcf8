/*
 * Carries what is needed to apply one layout to one display array: a token string, the target
 * array configuration and the layout. All three are stored exactly as passed, with no checks.
 */
using Echo.Messages.Config;


namespace Echo.Messages.Aggregate.Requests
{
    public class ApplyLayoutRequest
    {
        public string EncryptedAuthToken { get; set; }
        public DisplayArrayLayoutObject Layout { get; set; }
        public DisplayArrayConfigurationObject DisplayArray { get; set; }

        public ApplyLayoutRequest(string encryptedAuthToken, DisplayArrayConfigurationObject displayArray, DisplayArrayLayoutObject layout)
        {
            this.EncryptedAuthToken = encryptedAuthToken;
            this.DisplayArray = displayArray;
            this.Layout = layout;
        }
    }
}
