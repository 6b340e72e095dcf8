/*
 * Event payload with a single ShutdownType field, set by the constructor and writable afterwards.
 */
namespace Echo.Messages.Interprocess.EventArgs.Fanout
{
    using Echo.Messages.Interprocess.Enums;
    using System;

    public class EnvironmentShutdownEventArgs
    {
        public ShutdownType ShutdownType;

        public EnvironmentShutdownEventArgs(ShutdownType shutdownType)
        {
            this.ShutdownType = shutdownType;
        }
    }
}
