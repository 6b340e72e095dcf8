/*
 * Carries a single ID, which LoadConfigurationFilesRequestArgs does not hold.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class LoadConfigurationFilesRequest
    {

        public string ID;

        public LoadConfigurationFilesRequest(string id)
        {
            ID = id;
        }

    }
}
