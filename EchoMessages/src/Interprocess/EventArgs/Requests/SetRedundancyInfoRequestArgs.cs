/*
 * Request payload with a redundancy flag, primary and backup addresses kept as unvalidated
 * strings, and the ReplyTo and CorrelationID pair. All of them are copied straight from the
 * constructor.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{

    public class SetRedundancyInfoRequestArgs
    {
        public bool Redundancy;
        public string PrimaryIP;
        public string BackupIP;
        public string ReplyTo;
        public string CorrelationID;

        public SetRedundancyInfoRequestArgs(bool redundancy, string primaryIP, string backupIP, string replyTo, string correlationID)
        {
            this.Redundancy = redundancy;
            this.PrimaryIP = primaryIP;
            this.BackupIP = backupIP;
            this.ReplyTo = replyTo;
            this.CorrelationID = correlationID;
        }
    }
}
