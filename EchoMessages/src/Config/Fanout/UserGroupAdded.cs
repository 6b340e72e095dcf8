/*
 * Carries the ID of an added user group with BaseResponse's success flag and message.
 */
using System;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class UserGroupAdded : BaseResponse
    {
        public String ID { get; set; }

        public UserGroupAdded(Boolean success, String message, String id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
