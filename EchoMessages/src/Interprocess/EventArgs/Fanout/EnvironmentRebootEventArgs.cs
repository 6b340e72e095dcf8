/*
 * Event payload holding one ShutdownType value, stored as given in a public, writable field.
 */
using Echo.Messages.Interprocess.Enums;

namespace Echo.Messages.Interprocess.EventArgs.Fanout
{

    public class EnvironmentRebootEventArgs
    {
        public ShutdownType ShutdownType;

        public EnvironmentRebootEventArgs(ShutdownType shutdownType)
        {
            this.ShutdownType = shutdownType;
        }
    }
}
