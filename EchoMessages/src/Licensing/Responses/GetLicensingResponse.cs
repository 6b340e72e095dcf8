/*
 * Response holding a DeviceCount that both constructors set to zero. The parameterless form starts
 * as PROCESSING with no request ID or error, while the other takes all three from the caller.
 */
using Echo.Messages.Responses;

namespace Echo.Messages.Licensing.Responses
{
    public class GetLicensingResponse : Response
    {        
        public int DeviceCount;

        public GetLicensingResponse()
            : base(Statuses.PROCESSING, null, null)
        {            
            DeviceCount = 0;
        }

        public GetLicensingResponse(Statuses status,
                                  int? request_id,
                                  ResponseError error)
            : base(status, request_id, error)
        {            
            DeviceCount = 0;
        }
    }
}
