/*
 * Response mapping each key to a list of DeviceError values in RebootSuccesses. Both constructors
 * start the dictionary empty, so entries can be added directly. The parameterless form begins in
 * PROCESSING, while the other takes status, request id and error.
 */
using Echo.Messages.Responses;
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Responses
{
    public class AutoDiscoverRebootDeviceResponse : Response
    {
        public Dictionary<string, List<DeviceError>> RebootSuccesses;
        public AutoDiscoverRebootDeviceResponse() : base(Statuses.PROCESSING)
        {
            RebootSuccesses = new Dictionary<string, List<DeviceError>>();
        }

        public AutoDiscoverRebootDeviceResponse(Statuses status, int? request_id, ResponseError error) : 
            base(status, request_id, error) 
        {
            RebootSuccesses = new Dictionary<string, List<DeviceError>>();
        }
    }
}
