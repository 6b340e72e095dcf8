/*
 * Carries only a ShutdownType, a different enum from the ShutdownReason that reboot requests
 * carry.
 */
using Echo.Messages.Interprocess.Enums;


namespace Echo.Messages.Interprocess.Fanout
{
    public class EnvironmentReboot
    {

        public ShutdownType ShutdownType;

        public EnvironmentReboot(ShutdownType shutdownType)
        {
            ShutdownType = shutdownType;
        }

    }
}
