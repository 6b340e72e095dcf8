/*
 * Carries a list of strings named UserIDs, plus the encrypted auth token that BaseRequest stores.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetUsersByUserIDRequest : BaseRequest
    {
        public List<string> UserIDs { get; set; }

        public GetUsersByUserIDRequest(string encryptedAuthToken, List<string> userIDs) : base(encryptedAuthToken)
        {
            UserIDs = userIDs;
        }
    }
}
