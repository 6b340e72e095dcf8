/*
 * Carries the ID of an added display array together with BaseResponse's success flag and message.
 */
using Echo.Messages.Config.Responses;
using System;

namespace Echo.Messages.Config.Fanout
{
    public class DisplayArrayAdded : BaseResponse
    {
        public String ID { get; set; }

        public DisplayArrayAdded(Boolean success, String message, String id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
