/*
 * Shutdown kinds numbered 0 to 10 by position; APP_MONITOR is 0 and None is last at 10.
 */
namespace Echo.Messages.Interprocess.Enums
{
    public enum ShutdownType
    {
        APP_MONITOR = 0,
        CONTROLLER_SETUP,
        REBOOT,
        REVERT_TO_BACKUP,
        SHUTDOWN,
        UPDATE,
        DEV_REQUEST,
        CONTROLLER_CONNECTION_LOST,
        ERROR,
        ForcedReboot,
        None
    }
}
