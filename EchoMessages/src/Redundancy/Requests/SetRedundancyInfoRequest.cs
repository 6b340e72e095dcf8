/*
 * Request that sets the redundancy flag together with primary and backup IP strings. The
 * constructor stores the three values without checking them.
 */
namespace Echo.Messages.Redundancy.Requests
{
    /// <summary>
    /// Setting the redundancy status to true/false
    /// </summary>
    public class SetRedundancyInfoRequest
    {
        public bool Redundancy;
        public string PrimaryIP;
        public string BackupIP;

        public SetRedundancyInfoRequest(bool redundancy, string primaryIP, string backupIP)
        {
            this.Redundancy = redundancy;
            this.PrimaryIP = primaryIP;
            this.BackupIP = backupIP;
        }
    }
}
