/*
 * Holds one ID string, the same single field that AppStartedRequestArgs carries.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class AppStartedRequest
    {

        public string ID;

        public AppStartedRequest(string id)
        {
            ID = id;
        }

    }
}
