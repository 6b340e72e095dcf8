/*
 * Carries a query for information about one device or a group of devices. It names the kind of
 * group, the target and the subset of information to return. Both enums are written to JSON as
 * their names rather than as numbers.
 */
using Echo.Messages.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Echo.Messages.Requests
{
    public class DeviceOrDeviceGroupInformationRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetGroups TargetGroup;
        public string Target;

        [JsonConverter(typeof(StringEnumConverter))]
        public InformationSubsets Subset;

        /// <summary>
        /// Count fields default to 0 unless given.
        /// </summary>
        public int MockRxDevices;
        public int MockTxDevices;

        /// <summary>
        /// The query words sent are the same for every depth and detail, so they are not kept.
        /// </summary>
        public DeviceOrDeviceGroupInformationRequest(TargetGroups targetGroup, string target, InformationSubsets subset, InformationDepth depth, InformationDetail detail)
            : this(targetGroup, target, subset)
        {
        }

        /// <summary>
        /// Json.NET uses this constructor when reading JSON, so the two mock counts fall back to 0
        /// when the JSON leaves them out.
        /// </summary>
        [JsonConstructor]
        public DeviceOrDeviceGroupInformationRequest(TargetGroups targetGroup, string target, InformationSubsets subset, int mockRxDevices=0, int mockTxDevices=0)
        {
            TargetGroup = targetGroup;
            Target = target;
            Subset = subset;
            MockRxDevices = mockRxDevices;
            MockTxDevices = mockTxDevices;
        }
    }
}
