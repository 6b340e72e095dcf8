/*
 * Reports on one app by AppID. Its only constructor requires the AppID alongside status,
 * request_id and error.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class WriteIndividualConfigResponse : Response
    {

        public string AppID;

        public WriteIndividualConfigResponse(Statuses status, int? request_id, ResponseError error, string appID)
            : base(status, request_id, error)
        {
            AppID = appID;
        }
    }
}
