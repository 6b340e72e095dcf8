/*
 * Reports infrared send results and device errors inside a nested Result, which hides the base
 * ResponseResult for code that holds this type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Echo.Messages.Responses
{
    public class SendInfraredResponse : Response
    {
        public new Result ResponseResult;

        public SendInfraredResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        /// <summary>
        /// This mock reports SUCCESS with a null result, with no request ID and no error. Code that
        /// reads ResponseResult from it must therefore handle null.
        /// </summary>
        public static SendInfraredResponse MockSuccessResponse()
        {
            return new SendInfraredResponse(Statuses.SUCCESS, null, null, null);
        }


        public class Result
        {
            public List<SendInfraredObject> SendInfrared { get; set; }
            public List<DeviceError> DeviceErrors { get; set; }
            public Result(List<SendInfraredObject> send_infrared, List<DeviceError> error)
            {
                SendInfrared = send_infrared;
                DeviceErrors = error;
            }
        }
    }
}
