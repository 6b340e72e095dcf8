/*
 * Only the three-argument constructor exists; there is no parameterless PROCESSING form.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class UploadRXTXFirmwareResponse : Response
    {

        public UploadRXTXFirmwareResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
