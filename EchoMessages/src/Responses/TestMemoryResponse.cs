/*
 * Reports memory test results per device plus device errors inside a nested Result, which hides
 * the base ResponseResult. Both lists are stored as given and are null if the caller passes null.
 */
using System.Collections.Generic;

namespace Echo.Messages.Responses
{
    public class TestMemoryResponse : Response
    {
        public new Result ResponseResult;

        public TestMemoryResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public List<TestResultObject> Devices { get; set; }
            public List<DeviceError> DeviceErrors { get; set; }

            public Result(List<TestResultObject> device_test, List<DeviceError> error)
            {
                Devices = device_test;
                DeviceErrors = error;
            }
        }
    }
}
