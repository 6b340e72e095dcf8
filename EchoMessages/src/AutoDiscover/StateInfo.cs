/*
 * Snapshot of one discovered host: its identity, the device's network settings and state, an Icron
 * object with its own state, and an error record. The JSON constructor sets identity and defaults
 * the rest to empty strings, DHCP, Initializing and fresh sub-objects. The copy constructor takes
 * values from another instance or, given null, falls back to nulls and zero-valued enums. ToString
 * flattens every field into one line.
 */
using Echo.Messages.Config;
using Echo.Messages.Enums;
using Newtonsoft.Json;

namespace Echo.Messages.AutoDiscover
{
    public class StateInfo
    {
        public string DeviceID;
        public string Name;
        public EntityTypeEnum EntityType;

        public string DeviceMACAddress;
        public NetworkMode DeviceNetworkMode;
        public string DeviceIP;
        public string DeviceSubnet;
        public string DeviceGateway;
        public AutoDiscoverHostState DeviceState;

        public bool HasIcron;
        public IcronObject Icron;
        public AutoDiscoverHostState IcronState;
        public StateError Error;

        /// <summary>
        /// Newtonsoft.Json uses this constructor when deserializing, matching parameters to
        /// properties by name, and then fills the remaining public fields from the JSON. The
        /// defaults below survive only for properties the JSON omits.
        /// </summary>
        [JsonConstructor]
        public StateInfo(string deviceID, string name, EntityTypeEnum entityType)
        {
            this.DeviceID = deviceID;
            this.Name = name;
            this.EntityType = entityType;

            this.DeviceMACAddress = string.Empty;
            this.DeviceNetworkMode = NetworkMode.DHCP;
            this.DeviceIP = string.Empty;
            this.DeviceSubnet = string.Empty;
            this.DeviceGateway = string.Empty;
            this.DeviceState = AutoDiscoverHostState.Initializing;


            this.HasIcron = false;
            this.Icron = new IcronObject();
            this.IcronState = AutoDiscoverHostState.Initializing;
            this.Error = new StateError();
        }

        /// <summary>
        /// Icron and Error end up as the same objects as the source's, so changing one instance's
        /// error flags changes the other's too.
        /// </summary>
        public StateInfo(StateInfo stateInfo)
        {
            // A null source gives null strings here, unlike the empty strings the JSON constructor
            // uses, so comparisons must allow for null.
            this.DeviceID = stateInfo?.DeviceID;
            this.Name = stateInfo?.Name;
            // A null source yields enum value 0 here and for DeviceState and IcronState, while the
            // network mode falls back to DHCP as in the JSON constructor.
            this.EntityType = (EntityTypeEnum)(stateInfo != null ? stateInfo.EntityType : 0);
            this.DeviceMACAddress = stateInfo?.DeviceMACAddress;
            this.DeviceNetworkMode = (NetworkMode)(stateInfo != null ? stateInfo.DeviceNetworkMode : NetworkMode.DHCP);
            this.DeviceIP = stateInfo?.DeviceIP;
            this.DeviceSubnet = stateInfo?.DeviceSubnet;
            this.DeviceGateway = stateInfo?.DeviceGateway;
            this.DeviceState = (AutoDiscoverHostState)(stateInfo != null ? stateInfo.DeviceState : 0);

            this.HasIcron = stateInfo != null ? stateInfo.HasIcron : false;
            // Fresh objects replace a null source or null member, so ToString can dereference
            // Icron and Error.
            this.Icron = stateInfo?.Icron ?? new IcronObject();
            this.IcronState = (AutoDiscoverHostState)(stateInfo != null ? stateInfo.IcronState : 0);
            this.Error = stateInfo?.Error ?? new StateError();
        }

        /// <summary>
        /// Seventeen placeholders match seventeen arguments in order. Icron and Error are
        /// dereferenced, so it throws if either field was set to null after construction.
        /// </summary>
        public override string ToString()
        {
            return string.Format("DeviceID: {0}, Name: {1}, EntityType: {2}, DeviceMACAddress: {3}, DeviceNetworkMode: {4}, DeviceIP: {5}, DeviceSubnet: {6}, DeviceGateway: {7}, DeviceState: {8}, HasIcron: {9}, IcronMACAddress: {10}, IcronNetworkMode: {11}, IcronIP: {12}, IcronSubnet: {13}, IcronGateway: {14}, IcronState: {15}, ErrorState: {16}",
                this.DeviceID,
                this.Name,
                this.EntityType,
                this.DeviceMACAddress,
                this.DeviceNetworkMode,
                this.DeviceIP,
                this.DeviceSubnet,
                this.DeviceGateway,
                this.DeviceState,
                this.HasIcron,
                this.Icron.MACAddress,
                this.Icron.Mode,
                this.Icron.IPAddress,
                this.Icron.Subnet,
                this.Icron.Gateway,
                this.IcronState,
                Error.ToString());
        }

        /// <summary>
        /// Three independent flag-and-message pairs. Each flag starts false and each message empty,
        /// and nothing keeps a flag and its message in step.
        /// </summary>
        public class StateError
        {
            public bool IsDeviceError;
            public string DeviceErrorMessage;

            public bool IsDeviceValidationError;
            public string DeviceValidationErrorMessage;

            public bool IsIcronValidationError;
            public string IcronValidationErrorMessage;

            public StateError()
            {
                this.IsDeviceError = false;
                this.DeviceErrorMessage = string.Empty;
                this.IsDeviceValidationError = false;
                this.DeviceValidationErrorMessage = string.Empty;
                this.IsIcronValidationError = false;
                this.IcronValidationErrorMessage = string.Empty;
            }

            public override string ToString()
            {
                return string.Format("IsDeviceError: {0}, DeviceErrorMessage: '{1}', IsDeviceValidationError: {2}, DeviceValidationErrorMessage: '{3}', IsIcronValidationError: {4}, IcronValidationErrorMessage: '{5}'",
                this.IsDeviceError,
                this.DeviceErrorMessage,
                this.IsDeviceValidationError,
                this.DeviceValidationErrorMessage,
                this.IsIcronValidationError,
                this.IcronValidationErrorMessage);
            }
        }
    }
}
