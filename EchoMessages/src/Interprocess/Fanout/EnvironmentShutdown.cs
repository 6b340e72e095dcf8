/*
 * Same shape as EnvironmentReboot, a single ShutdownType; only the type name tells the two apart.
 */
using Echo.Messages.Interprocess.Enums;


namespace Echo.Messages.Interprocess.Fanout
{
    public class EnvironmentShutdown
    {

        public ShutdownType ShutdownType;

        public EnvironmentShutdown(ShutdownType shutdownType)
        {
            ShutdownType = shutdownType;
        }

    }
}
