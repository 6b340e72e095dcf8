/*
 * States of an auto-discover host, numbered 0 to 15 by position. Initializing is 0, so inserting a
 * member renumbers every later state.
 */
namespace Echo.Messages.Enums
{
    public enum AutoDiscoverHostState
    {
        Initializing,
        Ready,
        GetDeviceInformation,
        GetIcronInformation,
        AssignDeviceIPInformation,
        AssignIcronIPInformation,
        SetDeviceDHCP,
        SetIcronDHCP,
        StateIPChangeHalt,
        StateAutoDiscoverHalt,
        Error,
        ClearDevice,
        Validation,
        Active,
        Updating,
        BatteryDead
    }
}
