/*
 * Adds nothing to Response. The default form is PROCESSING with null request_id and error, and the
 * second constructor forwards its values.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class ResetControllerResponse : Response
    {

        public ResetControllerResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public ResetControllerResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
