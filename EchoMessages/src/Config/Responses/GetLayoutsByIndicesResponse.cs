/*
 * Returns a list of DisplayArrayLayoutObject entries in a public field named LayoutList, with
 * BaseResponse's success flag and message.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class GetLayoutsByIndicesResponse : BaseResponse
    {
        public List<DisplayArrayLayoutObject> LayoutList;

        public GetLayoutsByIndicesResponse(bool success, string message, List<DisplayArrayLayoutObject> layoutList) : base(success, message)
        {
            this.LayoutList = layoutList;
        }
    }
}
