/*
 * Response mapping device keys to StateInfo. Both constructors start DeviceStates as an empty
 * dictionary, so entries can be added without a null check. The parameterless constructor begins
 * in PROCESSING.
 */
using Echo.Messages.Responses;
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverGetStatusResponse : Response
    {
        public Dictionary<string, StateInfo> DeviceStates;
        public AutoDiscoverGetStatusResponse() : base(Statuses.PROCESSING)
        {
            DeviceStates = new Dictionary<string, StateInfo>();
        }

        public AutoDiscoverGetStatusResponse(Statuses status, int? request_id, ResponseError error) : base(status, request_id, error)
        {
            DeviceStates = new Dictionary<string, StateInfo>();
        }
    }
}
