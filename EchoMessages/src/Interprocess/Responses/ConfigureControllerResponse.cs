/*
 * Carries only the Response base fields. Built without arguments it is PROCESSING with null
 * request_id and error; the other constructor forwards all three unchanged.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class ConfigureControllerResponse : Response
    {

        public ConfigureControllerResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public ConfigureControllerResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
