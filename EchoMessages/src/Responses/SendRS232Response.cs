/*
 * Reports RS-232 send results and device errors inside a nested Result, which hides the base
 * ResponseResult for code that holds this type.
 */
using System.Collections.Generic;

namespace Echo.Messages.Responses
{
    public class SendRS232Response : Response
    {
        public new Result ResponseResult;

        public SendRS232Response(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        /// <summary>
        /// This mock reports SUCCESS with a null result and no request ID, so readers of
        /// ResponseResult must handle null.
        /// </summary>
        public static SendRS232Response MockSuccessResponse()
        {
            return new SendRS232Response(Statuses.SUCCESS, null, null, null);
        }

        public class Result
        {
            public List<SendRS232Object> SendRS232 { get; set; }
            public List<DeviceError> DeviceErrors { get; set; }
            public Result(List<SendRS232Object> send_rs232, List<DeviceError> error)
            {
                SendRS232 = send_rs232;
                DeviceErrors = error;
            }
        }
    }
}
