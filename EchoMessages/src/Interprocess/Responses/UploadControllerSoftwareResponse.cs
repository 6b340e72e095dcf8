/*
 * Only a full constructor exists, so every instance gets an explicit status, request_id and error.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class UploadControllerSoftwareResponse : Response
    {

        public UploadControllerSoftwareResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
