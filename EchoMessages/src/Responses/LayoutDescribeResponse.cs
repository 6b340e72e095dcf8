/*
 * Returns one layout description inside a nested Result that hides the base ResponseResult for
 * code holding this type.
 */
using System.Collections.Generic;

namespace Echo.Messages.Responses
{
    public class LayoutDescribeResponse : Response
    {
        public new Result ResponseResult;

        public LayoutDescribeResponse(Statuses status, int? request_id, Result result, ResponseError error)
            : base(status, request_id, error)
        {
            ResponseResult = result;
        }

        /// <summary>
        /// Builds a SUCCESS response with no request ID and no error. It describes a fixed layout
        /// with set dimensions, a true flag and empty surface and window lists, which needs no
        /// device to answer.
        /// </summary>
        public static LayoutDescribeResponse MockSuccessResponse()
        {
            Result result = new Result(new LayoutDescription("yourmama", 2840, 2160, true, new List<SurfaceDescription>(), new List<WindowDescription>()));
            return new LayoutDescribeResponse(Statuses.SUCCESS, null, result, null);
        }

        public class Result
        {
            public LayoutDescription Description { get; set; }

            public Result(LayoutDescription layout_description)
            {
                Description = layout_description;
            }
        }
    }
}
