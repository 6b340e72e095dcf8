/*
 * Carries a list of layout ID strings to delete, plus the encrypted auth token that BaseRequest
 * stores.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class DeleteLayoutsByIDRequest : BaseRequest
    {
        public List<string> ID { get; set; }

        public DeleteLayoutsByIDRequest(string encryptedAuthToken, List<string> id) : base(encryptedAuthToken)
        {
            ID = id;
        }
    }
}
