/*
 * Returns a list of DisplayArrayLayoutObject entries, as a property, with BaseResponse's success
 * flag and message.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class GetLayoutsByIDResponse : BaseResponse
    {
        public List<DisplayArrayLayoutObject> Layouts { get; set; }

        public GetLayoutsByIDResponse(bool success, string message, List<DisplayArrayLayoutObject> layouts) : base(success, message)
        {
            Layouts = layouts;
        }
    }
}
