/*
 * Carries a list of unsigned indices and an encrypted auth token in its own field, with no
 * TargetGroups value.
 */
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetLayoutsByIndicesRequest
    {
        public string EncryptedAuthToken;
        public List<uint> IndexList;

        public GetLayoutsByIndicesRequest(string encryptedAuthToken, List<uint> indexList)
        {
            EncryptedAuthToken = encryptedAuthToken;
            IndexList = indexList;
        }
    }
}
