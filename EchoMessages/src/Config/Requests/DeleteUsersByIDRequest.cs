/*
 * Carries a list of user ID strings, named IDs, to delete, plus BaseRequest's encrypted auth
 * token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class DeleteUsersByIDRequest : BaseRequest
    {
        public List<string> IDs { get; set; }

        public DeleteUsersByIDRequest(string encryptedAuthToken, List<string> ids) : base(encryptedAuthToken)
        {
            IDs = ids;
        }
    }
}
