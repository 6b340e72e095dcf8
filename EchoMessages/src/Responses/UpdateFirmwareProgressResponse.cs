/*
 * Reports firmware update progress as a list inside a nested Result. That Result hides the base
 * ResponseResult for code that holds this type, and the list is stored as given.
 */
using System.Collections.Generic;

namespace Echo.Messages.Responses
{
    public class UpdateFirmwareProgressResponse : Response
    {
        public new Result ResponseResult;

        public UpdateFirmwareProgressResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        public class Result
        {
            public List<UpdateProgressObject> UpdateProgress { get; set; }
            public Result(List<UpdateProgressObject> update_progress)
            {
                UpdateProgress = update_progress;
            }
        }
    }
}
