/*
 * Event payload pairing a log request identifier with a count and a total size. All three are
 * stored without checks, so negative numbers pass through.
 */
namespace Echo.Messages.Interprocess.EventArgs.Fanout
{

    public class LogsReadyArgs
    {
        public string GetLogsRequestID;
        public int Count;
        public int TotalSize;

        public LogsReadyArgs(string getLogsRequestID, int count, int totalSize)
        {
            this.GetLogsRequestID = getLogsRequestID;
            this.Count = count;
            this.TotalSize = totalSize;
        }
    }
}
