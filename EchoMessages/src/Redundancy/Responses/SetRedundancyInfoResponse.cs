using Echo.Messages.Responses;
using System;

namespace Echo.Messages.Redundancy.Responses
{
    /// <summary>
    /// Setting the redundancy status to true/false
    /// </summary>
    public class SetRedundancyInfoResponse : Response
    {
        /// <summary>
        /// Constructor for SetRedundancyInfoResponse
        /// </summary>
        public SetRedundancyInfoResponse() :
            base(Statuses.PROCESSING, null, null)
        { }

        /// <summary>
        /// Constructor for SetRedundancyInfoResponse
        /// </summary>
        public SetRedundancyInfoResponse(Statuses status, Nullable<int> request_id, ResponseError error) :
            base(status, request_id, error)
        { }

    }
}
