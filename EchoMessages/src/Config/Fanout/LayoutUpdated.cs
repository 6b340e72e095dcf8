/*
 * Carries the ID of an updated layout with BaseResponse's success flag and message.
 */
using System;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class LayoutUpdated : BaseResponse
    {
        public String ID { get; set; }

        public LayoutUpdated(Boolean success, String message, String id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
