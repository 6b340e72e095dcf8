/*
 * Response carrying an optional list of RS232DataObject values inside a Result struct. The
 * constructor copies the struct in only when one is supplied.
 */
using System.Collections.Generic;

namespace Echo.Messages.IxtaRio.Responses
{
    public class ResultCompletionSendRS232Response : Echo.Messages.Responses.Response
    {
        public Result ResponseResult;
        public ResultCompletionSendRS232Response(Statuses status, int? request_id, Result? result,
            Echo.Messages.Responses.ResponseError error) :
            base(status, request_id, error)
        {
            // With a null result, ResponseResult stays default and its RS232 list is null rather
            // than empty.
            if (result != null)
                ResponseResult = (Result)result;
        }

        public struct Result
        {
            public List<RS232DataObject> RS232 { get; set; }

            public Result(List<RS232DataObject> rs232)
            {
                RS232 = rs232;
            }
        }
    }
}
