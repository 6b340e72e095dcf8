/*
 * Has no parameterless constructor, so the caller always supplies status, request_id and error.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class RevertToBackupResponse : Response
    {

        public RevertToBackupResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
