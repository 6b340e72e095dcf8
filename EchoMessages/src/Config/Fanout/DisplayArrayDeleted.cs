/*
 * Carries a list of display array IDs, under the singular name ID, with BaseResponse's success
 * flag and message.
 */
using Echo.Messages.Config.Responses;
using System;
using System.Collections.Generic;

namespace Echo.Messages.Config.Fanout
{
    public class DisplayArrayDeleted : BaseResponse
    {
        public List<String> ID { get; set; }

        public DisplayArrayDeleted (Boolean success, String message, List<String> id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
