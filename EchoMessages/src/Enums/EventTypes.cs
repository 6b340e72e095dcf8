/*
 * Event kinds with explicit codes from 0 to 12. IdentityChanged takes 12, after UNKNOWN at 11, so
 * UNKNOWN is not the highest code.
 */
namespace Echo.Messages.Enums
{
    public enum EventTypes
    {
        DEVICE_CONNECTED = 0,
        DEVICE_DISCONNECTED = 1,
        DEVICE_INFO_AVAILABLE = 2,
        FIRMWARE_UPDATE_COMPLETE = 3,
        FIRMWARE_UPDATE_PROGRESS = 4,
        FIRMWARE_UPDATE_START = 5,
        INFRARED_RECEIVED = 6,
        REQUEST_COMPLETE = 7,
        RS232_RECEIVED = 8,
        SETTINGS_CHANGED = 9,
        I2C = 10,
        UNKNOWN = 11,
        IdentityChanged = 12
    }
}
