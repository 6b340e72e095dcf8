/*
 * Device connection states with explicit codes from 0 to 3.
 */
namespace Echo.Messages.Enums
{
    public enum DeviceState
    {
        CONNECTED = 0,
        DISCONNECTED = 1,
        ERROR = 2,
        UNREACHABLE = 3
    }
}
