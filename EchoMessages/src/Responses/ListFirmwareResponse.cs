/*
 * Returns firmware items inside a nested Result that hides the base ResponseResult; the list is
 * stored as given, so it is null when the caller passes null.
 */
using System.Collections.Generic;

namespace Echo.Messages.Responses
{
    public class ListFirmwareResponse : Response
    {
        public new Result ResponseResult;

        public ListFirmwareResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public List<FirmwareItemObject> FirmwareItems { get; set; }

            public Result(List<FirmwareItemObject> firmwareItems)
            {
                FirmwareItems = firmwareItems;
            }
        }
    }
}
