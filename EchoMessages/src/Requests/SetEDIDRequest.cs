/*
 * Sets EDID on a target from hex data. Equality comes from SetRequest, so two such requests with
 * different data still compare equal when their targets match.
 */
using Echo.Messages;
using Echo.Messages.Enums;

namespace Echo.Messages.Requests
{
    public class SetEDIDRequest : SetRequest
    {
        public string HexData;

        public SetEDIDRequest(TargetGroups targetGroup, string target, string hexData)
            : base(targetGroup, target)
        {
            this.HexData = hexData;
        }
    }
}
