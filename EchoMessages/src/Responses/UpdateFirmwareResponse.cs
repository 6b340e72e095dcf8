/*
 * Reports firmware update results per device plus device errors inside a nested Result that hides
 * the base ResponseResult.
 */
using System.Collections.Generic;
using Echo.Messages.Requests;

namespace Echo.Messages.Responses
{
    public class UpdateFirmwareResponse : Response
    {
        public new Result ResponseResult;

        public UpdateFirmwareResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        /// <summary>
        /// Fakes a SUCCESS reply with one update result for the request's Target, an empty error
        /// list and no request ID. A null request throws when Target is read.
        /// </summary>
        public static UpdateFirmwareResponse MockUpdateFirmwareResponse(UpdateFirmwareRequest request)
        {
                Result results = new Result(new List<UpdateResultObject> { new UpdateResultObject(request.Target) }, new List<DeviceError>());
                return new UpdateFirmwareResponse(Statuses.SUCCESS, null, results, null);
        }
        public class Result
        {
            public List<UpdateResultObject> Devices { get; set; }
            public List<DeviceError> DeviceErrors { get; set; }
            public Result(List<UpdateResultObject> update, List<DeviceError> error)
            {
                Devices = update;
                DeviceErrors = error;
            }
        }
    }
}
