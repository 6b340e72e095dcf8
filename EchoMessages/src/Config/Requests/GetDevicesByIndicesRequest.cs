/*
 * Carries an encrypted auth token in its own field, a list of unsigned indices, and a TargetGroups
 * value; the constructor takes them in that order.
 */
using Echo.Messages.Enums;
using System.Collections.Generic;

namespace Echo.Messages.Config.Requests
{
    public class GetDevicesByIndicesRequest
    {
        public string EncryptedAuthToken;
        public List<uint> IndexList;
        public TargetGroups Target;

        public GetDevicesByIndicesRequest(string encryptedAuthToken, List<uint> indexList, TargetGroups target)
        {
            EncryptedAuthToken = encryptedAuthToken;
            IndexList = indexList;
            Target = target;
        }
    }
}
