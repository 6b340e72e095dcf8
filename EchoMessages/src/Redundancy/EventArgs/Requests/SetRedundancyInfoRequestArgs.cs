/*
 * Carries the same redundancy flag and primary and backup IP strings as SetRedundancyInfoRequest,
 * plus ReplyTo and CorrelationID. The constructor stores all five values as given and does no
 * validation.
 */
using System;

namespace Echo.Messages.Redundancy.EventArgs.Requests
{
    /// <summary>
    /// Setting the redundancy status to true/false
    /// </summary>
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
