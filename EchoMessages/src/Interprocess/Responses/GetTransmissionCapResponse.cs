/*
 * Adds an int TransmissionCap that neither constructor sets, so it reads 0 until assigned. The
 * base fields are either PROCESSING or forwarded as passed.
 */
using Echo.Messages.Responses;


namespace Echo.Messages.Interprocess.Responses
{
    public class GetTransmissionCapResponse : Response
    {

        public int TransmissionCap;

        public GetTransmissionCapResponse()
            : base(Statuses.PROCESSING, null, null)
        {
        }


        public GetTransmissionCapResponse(Statuses status, int? request_id, ResponseError error)
            : base(status, request_id, error)
        {
        }
    }
}
