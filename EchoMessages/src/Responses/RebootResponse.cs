/*
 * Reports reboot results as per-device reboot objects plus device errors, inside a nested Result
 * that hides the base ResponseResult.
 */
using System.Collections.Generic;
using Echo.Messages;
using Echo.Messages.Requests;

namespace Echo.Messages.Responses
{
    public class RebootResponse : Response
    {
        public new Result ResponseResult;

        public RebootResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }
        /// <summary>
        /// Fakes a SUCCESS reply to a request: one reboot object built from the request's Target,
        /// an empty error list and no request ID. A null request throws when Target is read.
        /// </summary>
        public static RebootResponse MockRebootResponse(RebootRequest request)
        {
            Result results = new Result(new List<RebootObject> { new RebootObject(request.Target) }, new List<DeviceError>());
            return new RebootResponse(Statuses.SUCCESS, null, results, null);
        }

        public class Result
        {
            public List<RebootObject> RebootObjects { get; set; }
            public List<DeviceError> DeviceErrors { get; set; }
            public Result(List<RebootObject> reboot, List<DeviceError> error)
            {
                RebootObjects = reboot;
                DeviceErrors = error;
            }
        }
    }
}
