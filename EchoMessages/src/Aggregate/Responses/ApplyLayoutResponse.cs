/*
 * Response carrying the list of layers applied. The result is optional. MockSuccessResponse builds
 * a SUCCESS instance with no result, request id or error.
 */
using System.Collections.Generic;
using Echo.Messages.Responses;
using Newtonsoft.Json;

namespace Echo.Messages.Aggregate.Responses
{
    public class ApplyLayoutResponse : Echo.Messages.Responses.Response
    {
        public Result ResponseResult;
        public ApplyLayoutResponse(Statuses status, int? request_id, Result? result,
            Echo.Messages.Responses.ResponseError error) :
            base(status, request_id, error)
        {
            // A null result leaves ResponseResult at its struct default, so LayersApplied is null
            // rather than an empty list.
            if (result != null)
                ResponseResult = (Result)result;
        }
        public static ApplyLayoutResponse MockSuccessResponse()
        {
            return new ApplyLayoutResponse(Statuses.SUCCESS, null, null, null);
        }

        public struct Result
        {
            public List<Layer> LayersApplied { get; set; }
        }
    }
}
