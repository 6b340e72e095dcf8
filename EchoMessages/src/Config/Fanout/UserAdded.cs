/*
 * Carries the ID of an added user with BaseResponse's success flag and message.
 */
using System;
using Echo.Messages.Config.Responses;

namespace Echo.Messages.Config.Fanout
{
    public class UserAdded : BaseResponse
    {
        public String ID { get; set; }

        public UserAdded(Boolean success, String message, String id) : base(success, message)
        {
            this.ID = id;
        }
    }
}
