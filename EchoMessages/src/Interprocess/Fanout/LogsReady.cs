/*
 * Pairs a GetLogsRequestID with a Count and a TotalSize. Both are plain ints and are stored
 * without any checks.
 */
namespace Echo.Messages.Interprocess.Fanout
{
    public class LogsReady
    {

        public string GetLogsRequestID;
        public int Count;
        public int TotalSize;


        public LogsReady(string getLogsRequestID, int count, int totalSize)
        {
            GetLogsRequestID = getLogsRequestID;
            Count = count;
            TotalSize = totalSize;
        }

    }
}
