/*
 * Delivers received infrared data as a list inside a nested Result. That Result hides the base
 * ResponseResult for code that holds this type.
 */
using System.Collections.Generic;

namespace Echo.Messages.Responses
{
    public class InfraredReceivedResponse : Response
    {
        public new Result ResponseResult;

        public InfraredReceivedResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public List<IRDataObject> Infrared { get; set; }
            public Result(List<IRDataObject> infrared)
            {
                Infrared = infrared;
            }
        }
    }
}
