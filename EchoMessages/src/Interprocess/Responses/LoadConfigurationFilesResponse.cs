/*
 * Only Response base fields. The parameterless constructor gives PROCESSING with null request_id
 * and error; the other forwards all three values.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class LoadConfigurationFilesResponse : Response
    {

        public LoadConfigurationFilesResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public LoadConfigurationFilesResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
