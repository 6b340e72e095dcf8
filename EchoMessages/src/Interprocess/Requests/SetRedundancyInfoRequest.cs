/*
 * Holds a redundancy flag with primary and backup IPs. The IP strings are stored even when
 * Redundancy is false, and nothing here validates them.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class SetRedundancyInfoRequest
    {

        public bool Redundancy;
        public string PrimaryIP;
        public string BackupIP;

        public SetRedundancyInfoRequest(bool redundancy, string primaryIP, string backupIP)
        {
            Redundancy = redundancy;
            PrimaryIP = primaryIP;
            BackupIP = backupIP;
        }

    }
}
