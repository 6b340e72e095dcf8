/*
 * Carries the ID of an updated display array with BaseResponse's success flag and message.
 */
using Echo.Messages.Config.Responses;
using System;

namespace Echo.Messages.Config.Fanout
{
    public class DisplayArrayUpdated : BaseResponse
    {
        public String ID { get; set; }

        public DisplayArrayUpdated(Boolean success, String message, String id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
