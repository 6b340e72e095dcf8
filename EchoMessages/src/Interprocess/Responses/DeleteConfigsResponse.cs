/*
 * No fields of its own. The default constructor gives PROCESSING with null request_id and error;
 * the other passes its arguments straight to Response.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class DeleteConfigsResponse : Response
    {

        public DeleteConfigsResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public DeleteConfigsResponse(Statuses status, int? request_id, ResponseError error)
            :base(status, request_id, error)
        {
        }
    }
}
