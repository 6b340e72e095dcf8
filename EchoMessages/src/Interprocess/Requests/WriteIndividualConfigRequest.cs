/*
 * Names one app by AppID; WriteIndividualConfigResponse has a matching AppID field.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class WriteIndividualConfigRequest
    {

        public string AppID;

        public WriteIndividualConfigRequest(string appID)
        {
            AppID = appID;
        }

    }
}
