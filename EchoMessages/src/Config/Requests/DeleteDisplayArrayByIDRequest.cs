/*
 * Carries a list of display array ID strings to delete, plus BaseRequest's encrypted auth token.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class DeleteDisplayArrayByIDRequest : BaseRequest
    {
        public List<string> ID { get; set; }

        public DeleteDisplayArrayByIDRequest(string encryptedAuthToken, List<string> id) : base(encryptedAuthToken)
        {
            ID = id;
        }
    }
}
