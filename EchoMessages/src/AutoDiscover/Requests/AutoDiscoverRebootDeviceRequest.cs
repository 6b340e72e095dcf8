/*
 * Request carrying a list of target IDs. The list reference is kept as given, with no copy.
 */
using System.Collections.Generic;

namespace Echo.Messages.AutoDiscover.Requests
{
    public class AutoDiscoverRebootDeviceRequest
    {
        public List<string> TargetList;

        public AutoDiscoverRebootDeviceRequest(List<string> targetList)
        {
            TargetList = targetList;
        }
    }
}
