/*
 * Returns a list of UserObject entries with BaseResponse's success flag and message.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class GetUsersByIDResponse : BaseResponse
    {
        public List<UserObject> Users { get; set; }

        public GetUsersByIDResponse(bool success, string message, List<UserObject> users) : base(success, message)
        {
            Users = users;
        }
    }
}
