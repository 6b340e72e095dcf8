/*
 * No extra fields. The default constructor yields PROCESSING with null request_id and error; the
 * other hands its three arguments to Response.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class SetRedundancyInfoResponse : Response
    {

        public SetRedundancyInfoResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public SetRedundancyInfoResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
        }
    }
}
