/*
 * Adds no fields to Response. The parameterless form passes Statuses.PROCESSING with a null
 * request_id and null error.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class AppStartedResponse : Response
    {

        public AppStartedResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public AppStartedResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
