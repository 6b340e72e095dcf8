/*
 * No default constructor; the caller must give status, request_id and error every time.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class UploadFileChunkResponse : Response
    {

        public UploadFileChunkResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
