/*
 * Carries the ID of an added layout with BaseResponse's success flag and message.
 */
using System;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class LayoutAdded : BaseResponse
    {
        public String ID { get; set; }

        public LayoutAdded(Boolean success, String message, String id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
