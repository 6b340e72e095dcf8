/*
 * Holds the same nine controller settings as ConfigureControllerRequest, in the same order, plus
 * ReplyTo and CorrelationID. The constructor copies every argument as given, with no validation.
 */
using System;

namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class ConfigureControllerRequestArgs
    {

        public string IP;
        public string Subnet;
        public string Gateway;
        public string ControllerName;
        public long TimeTicks;
        public string TimeZoneID;
        public string NTPServer;
        /// <summary>
        /// BackupControllerIP is stored even when Redundancy is false; nothing here ties the two
        /// together.
        /// </summary>
        public bool Redundancy;
        public string BackupControllerIP;

        /// <summary>
        /// These two fields are the only ones ConfigureControllerRequest lacks. Both are stored
        /// exactly as passed, null included.
        /// </summary>
        public string ReplyTo;
        public string CorrelationID;

        public ConfigureControllerRequestArgs(string ip, string subnet, string gateway, string controllerName, long timeTicks, string timeZoneID, string ntpServer, bool redundancy, string backupControllerIP,
            string replyTo, string correlationID)
        {
            IP = ip;
            Subnet = subnet;
            Gateway = gateway;
            ControllerName = controllerName;
            TimeTicks = timeTicks;
            TimeZoneID = timeZoneID;
            NTPServer = ntpServer;
            Redundancy = redundancy;
            BackupControllerIP = backupControllerIP;

            ReplyTo = replyTo;
            CorrelationID = correlationID;
        }

    }
}
