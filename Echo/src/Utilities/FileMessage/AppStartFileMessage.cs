/*
 * Holds a single command, None, GetServerInfo or ShutdownProcesses, set at construction in a
 * public field.
 */
namespace Echo.Utilities.FileMessage
{
    public class AppStartFileMessage
    {
        public enum Command
        {
            None,
            GetServerInfo,
            ShutdownProcesses,
        }

        public Command CurrentCommand;

        public AppStartFileMessage(Command command)
        {
            CurrentCommand = command;
        }
    }
}
