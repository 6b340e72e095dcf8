/*
 * Response that carries an IcronInfo and the IP address held before a change. Both constructors
 * create a fresh IcronInfo and set PreviousIP to an empty string, so neither field starts out
 * null.
 */
using Echo.Messages.Responses;
using Echo.Messages.Enums;
using Echo.Messages.AutoDiscover;

namespace Echo.Messages.Aggregate.Responses
{
    public class SetIndividualIcronInfoResponse : Response
    {
        public IcronInfo IcronInfo;

        public string PreviousIP;

        /// <summary>
        /// Starts in PROCESSING, with no request id and no error.
        /// </summary>
        public SetIndividualIcronInfoResponse() : base(Statuses.PROCESSING, null, null)
        {
            IcronInfo = new IcronInfo();
            PreviousIP = string.Empty;
        }

        public SetIndividualIcronInfoResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            IcronInfo = new IcronInfo();
            PreviousIP = string.Empty;
        }

        /// <summary>
        /// Builds a SUCCESS response with no request id or error, keeping the same empty defaults.
        /// </summary>
        public static SetIndividualIcronInfoResponse MockSuccessResponse()
        {
            return new SetIndividualIcronInfoResponse(Statuses.SUCCESS, null, null);
        }
    }
}
