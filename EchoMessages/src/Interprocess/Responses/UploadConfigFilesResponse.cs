/*
 * No default constructor; status, request_id and error must all be passed explicitly.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class UploadConfigFilesResponse : Response
    {

        public UploadConfigFilesResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
