/*
 * Carries a list of user group IDs, under the name ID, with BaseResponse's success flag and
 * message.
 */
using System;
using System.Collections.Generic;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class UserGroupDeleted : BaseResponse
    {
        public List<String> ID { get; set; }

        public UserGroupDeleted(Boolean success, String message, List<String> id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
