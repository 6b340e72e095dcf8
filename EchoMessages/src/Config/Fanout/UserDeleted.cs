/*
 * Carries a list of user IDs, under the name ID, with BaseResponse's success flag and message.
 */
using System;
using System.Collections.Generic;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class UserDeleted : BaseResponse
    {
        public List<String> ID { get; set; }

        public UserDeleted(Boolean success, String message, List<String> id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
