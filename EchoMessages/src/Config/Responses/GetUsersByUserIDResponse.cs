/*
 * Returns a list of UserObject entries, as a property, with BaseResponse's success flag and
 * message.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Responses
{
    public class GetUsersByUserIDResponse : BaseResponse
    {
        public List<UserObject> Users { get; set; }

        public GetUsersByUserIDResponse(bool success, string message, List<UserObject> users) : base(success, message)
        {
            Users = users;
        }
    }
}
