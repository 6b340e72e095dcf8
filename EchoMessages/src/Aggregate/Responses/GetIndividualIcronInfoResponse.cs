/*
 * Response holding one IcronInfo. Both constructors create a fresh IcronInfo, so the field is set
 * once constructed, and the parameterless constructor starts in PROCESSING.
 */
using Echo.Messages.AutoDiscover;
using Echo.Messages.AutoDiscover.Responses;
using Echo.Messages.Responses;

namespace Echo.Messages.Aggregate.Responses
{
    public class GetIndividualIcronInfoResponse : Response
    {
        public IcronInfo IcronInfo;
        public GetIndividualIcronInfoResponse() : base(Statuses.PROCESSING)
        {
            IcronInfo = new IcronInfo();
        }

        public GetIndividualIcronInfoResponse(Statuses status, int? request_id, ResponseError error) : 
            base(status, request_id, error) 
        {
            IcronInfo = new IcronInfo();
        }

        /// <summary>
        /// Builds a SUCCESS response with no request id and no error, carrying an empty IcronInfo.
        /// </summary>
        public static GetIndividualIcronInfoResponse MockSuccessResponse()
        {
            return new GetIndividualIcronInfoResponse(Statuses.SUCCESS, null, null);
        }
    }
}
