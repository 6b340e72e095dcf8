/*
 * Response carrying an optional list of IRDataObject values inside a Result struct. The
 * constructor copies the struct in only when one is supplied.
 */
using System.Collections.Generic;

namespace Echo.Messages.IxtaRio.Responses
{
    public class ResultCompletionSendInfraredResponse : Echo.Messages.Responses.Response
    {
        public Result ResponseResult;
        public ResultCompletionSendInfraredResponse(Statuses status, int? request_id, Result? result,
            Echo.Messages.Responses.ResponseError error) :
            base(status, request_id, error)
        {
            // With a null result, ResponseResult stays default and its Infrared list is null
            // rather than empty.
            if (result != null)
                ResponseResult = (Result)result;
        }

        public struct Result
        {
            public List<IRDataObject> Infrared { get; set; }

            public Result(List<IRDataObject> infrared)
            {
                Infrared = infrared;
            }
        }
    }
}
