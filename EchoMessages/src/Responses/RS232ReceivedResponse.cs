/*
 * Delivers received RS-232 data as a list inside a nested Result. That Result hides the base
 * ResponseResult for code that holds this type.
 */
using System.Collections.Generic;

namespace Echo.Messages.Responses
{
    public class RS232ReceivedResponse : Response
    {
        public new Result ResponseResult;

        public RS232ReceivedResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public List<RS232DataObject> RS232 { get; set; }
            public Result(List<RS232DataObject> rs232)
            {
                RS232 = rs232;
            }
        }
    }
}
